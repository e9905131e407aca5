/*
 * Controls one animal's sprite stack and animation. Its five renderer arrays are stacked in a
 * fixed draw order above a base sorting value. Idle and Sleep switch the Animator state. They also
 * show or hide the fourth layer, which appears only while sleeping.
 */
using UnityEngine;

namespace BrataRen.Farmest
{
    public class AnimalLayerController : MonoBehaviour
    {
        public SpriteRenderer[] zeroLayer;
        public SpriteRenderer[] firstLayer;
        public SpriteRenderer[] secondLayer;
        public SpriteRenderer[] thirdlayer;
        public SpriteRenderer[] fourthlayer;

        public void Idle()
        {
            for (int i = 0; i < fourthlayer.Length; i++)
            {
                fourthlayer[i].gameObject.SetActive(false);
            }
            GetComponent<Animator>().Play("idle");
        }

        public void Sleep(bool isFlipped)
        {
            for (int i = 0; i < fourthlayer.Length; i++)
            {
                fourthlayer[i].gameObject.SetActive(true);
                if (isFlipped)
                {
                    // The slot parent can be mirrored with a negative x scale. A further -1 here
                    // cancels that mirror for this layer alone.
                    fourthlayer[i].transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    fourthlayer[i].transform.localScale = new Vector3(1, 1, 1);
                }
            }
            GetComponent<Animator>().Play("sleep");
        }

        /// <summary>
        /// Example: baseLayer 150 gives zeroLayer 152 and so on, up to fourthlayer 156.
        /// </summary>
        public void SetSortingLayer(int baseLayer)
        {
            for (int i = 0; i < zeroLayer.Length; i++)
            {
                zeroLayer[i].sortingOrder = baseLayer + 2;
            }
            for (int i = 0; i < firstLayer.Length; i++)
            {
                firstLayer[i].sortingOrder = baseLayer + 3;
            }
            for (int i = 0; i < secondLayer.Length; i++)
            {
                secondLayer[i].sortingOrder = baseLayer + 4;
            }
            for (int i = 0; i < thirdlayer.Length; i++)
            {
                thirdlayer[i].sortingOrder = baseLayer + 5;
            }
            for (int i = 0; i < fourthlayer.Length; i++)
            {
                fourthlayer[i].sortingOrder = baseLayer + 6;
            }
        }
    }
}
