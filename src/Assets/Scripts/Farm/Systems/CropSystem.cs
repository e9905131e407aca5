/*
 * Each frame, advances every crop entity by the same scaled time step that the animal and building
 * systems use. When a crop's timer would pass the yield interval for its level, a level-1 crop is
 * upgraded and filled with fruit. An older crop that is below capacity completes a yield instead.
 * Otherwise the timer accumulates, but only while the crop is still growing or short of fruit. The
 * crop info panel is refreshed only when it is showing the crop being updated.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
	public class CropSystem : ISetPool, IInitializeSystem, IExecuteSystem
	{
		Pool pool;
		Group itemGroup;

		public void SetPool (Pool pool)
		{
			this.pool = pool;
		}

		public void Initialize()
		{
			itemGroup = pool.GetGroup(GameMatcher.Crop);
		}

		public void Execute()
		{
		    float timeDiff;
		    if (Main.DEBUG_MODE)
		    {
		        // Debug mode makes crops grow 25 times faster.
		        timeDiff = Time.deltaTime * 25;
		    }
		    else
		    {
		        timeDiff = Time.deltaTime;
		    }

            timeDiff *= PlayerUtils.game.player.permanentTimeBoost;

            if (timeDiff > 0)
			{
				foreach (Entity e in itemGroup.GetEntities())
				{
					AddTime(e, timeDiff);	
				}
			}
		}

		private void AddTime(Entity e, float timeDiff)
		{
			string id = e.crop.data.id;
			// Config arrays are indexed by level minus one, so level 1 reads entry 0; this method
			// needs the crop level to be at least 1.
			int level = e.crop.data.level - 1;
			int yieldInterval = CropUtils.GetCropConfig(e.crop.data.id).yieldInterval[level];
			int capacity = CropUtils.GetCropConfig(id).capacity[level];

			// Example: interval 60, timer 59.5 and step 1 give 60.5 > 60, so this branch runs; it
			// does not add the step to the timer itself.
			if (e.crop.data.timer + timeDiff > yieldInterval)
			{
				if (e.crop.data.level == 1)
				{
                    
					// With a seed boost, UpgradeCrop receives 2 instead of 1.
					if (e.crop.data.hasSeedBoost)
					{
						CropUtils.UpgradeCrop(e, 2);
					}
					else
					{
						CropUtils.UpgradeCrop(e,1);	
					}

					// Capacity is read after the upgrade, so the index uses the new level and the
					// crop starts full.
					e.crop.data.fruitAmount = ConfigUtils.config.crops[e.crop.data.id].capacity[e.crop.data.level-1];
					e.view.controller.gameObject.GetComponent<CropViewController>().UpdateVisual();
				}
				else if (e.crop.data.fruitAmount < capacity)
				{
					CropUtils.CompleteYieldForCrop(e);
				}

				// Only the panel showing this crop is refreshed.
				if (UiUtils.Crop.GetCurrentCrop() == e)
				{
					UiUtils.Crop.UpdateItemInfoPanel();	
				}
			}
			else
			{
				//if the fruit amount is incomplete we want to increase the timer 
				if (e.crop.data.level < 2 || e.crop.data.fruitAmount < capacity)
				{
					// Level-1 crops always accumulate time; older crops stop accumulating while
					// fruitAmount is at or above capacity.
					e.crop.data.timer += timeDiff;
					if (UiUtils.Crop.GetCurrentCrop() == e)
					{
						UiUtils.Crop.UpdateItemInfoPanelTimer();	
					}	
				}
			}
		}
	}
}
