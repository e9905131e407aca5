/*
 * Creates a new player from the Data/player JSON. It then gives the player empty crop, product and
 * animal collections and fresh order data from the order service, and logs the result.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Farmest
{
	public static class PlayerFactory
	{
		public static PlayerData CreateDefault ()
		{
			TextAsset jsonFile = Resources.Load<TextAsset>( "Data/player");
			PlayerData configData = JsonConvert.DeserializeObject<PlayerData>(jsonFile.text);

			// The collections are replaced after parsing, so any crops, products or animals in the
			// JSON are discarded and the new player starts with none.
			configData.crops = new System.Collections.Generic.Dictionary<string, CropPlayerData>();
            configData.products = new System.Collections.Generic.Dictionary<string, ProductData>();
			configData.animals = new System.Collections.Generic.Dictionary<string, AnimalPlayerData>();
			configData.orders = GameServices.GetOrders().newOrdersData();

			Debug.Log("Player Debug: " + JsonConvert.SerializeObject(configData));
			
			return configData;
		}
	}
}
