/*
 * Holds customer portraits in a Resources-loaded ScriptableObject and hands them out by array
 * index. GetRandomCustomer picks an index, and GetCustomer turns it into the name and sprites.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
    [CreateAssetMenu]
    public class CustomerVisualFactory : ScriptableObject
    {
        [SerializeField]
        private CustomerVisualData[] customerVisuals;


        private static CustomerVisualFactory instance;

        private CustomerVisualFactory() { }

        public static CustomerVisualFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<CustomerVisualFactory>("CustomerVisualFactory");
                }
                return instance;
            }
        }

        /// <summary>
        /// The int overload of Random.Range excludes the upper bound, so the result is a valid
        /// index from 0 to Length - 1.
        /// </summary>
        public int GetRandomCustomer()
        {
            return UnityEngine.Random.Range(0,customerVisuals.Length);
        }

        /// <summary>
        /// There is no bounds check, so an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public CustomerVisualData GetCustomer(int id)
        {
            return customerVisuals[id];
        }
    }

    [Serializable]
    public class CustomerVisualData
    {
        public string name;
		public Sprite image;
		public Sprite imageBW;
	}
}
