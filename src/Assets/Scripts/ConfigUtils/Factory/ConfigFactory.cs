/*
 * Assembles the full game configuration from JSON text assets under Resources/Data, choosing for
 * each section between a default folder and an A/B variant folder. Create first reads
 * data_variants and maps each section name to the default folder. It then overrides the sections a
 * variant lists and passes one "Data/<folder>/<section>" path to each section's factory. The
 * resulting ConfigData holds all ten parsed sections.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public static class ConfigFactory
    {
        private const string DATA_FOLDER = "Data/";

        /// <summary>
        /// A null or empty variantKey keeps every section in the default folder.
        /// </summary>
        public static ConfigData Create(string variantKey)
        {
            TextAsset abTestConfigTextAsset = Resources.Load<TextAsset>( "Data/data_variants");
            DataABTestConfig abTestData = JsonConvert.DeserializeObject<DataABTestConfig>(abTestConfigTextAsset.text);

            Dictionary<string, string> usedDataVariants = new Dictionary<string, string>()
            {
                { "crop", abTestData.defaultFolder },
                { "unidentifiedCrop", abTestData.defaultFolder },
                { "building", abTestData.defaultFolder },
                { "grid", abTestData.defaultFolder },
                { "orders", abTestData.defaultFolder },
                { "product", abTestData.defaultFolder },
                { "decoration", abTestData.defaultFolder },
                { "animal", abTestData.defaultFolder },
                { "dailyChallenge", abTestData.defaultFolder },
                { "ads", abTestData.defaultFolder },
            };


            if (!string.IsNullOrEmpty(variantKey))
            {
                // variantKey must be a key of the variants map; an unknown key throws
                // KeyNotFoundException.
                DataABTestVariant userVariant = abTestData.variants[variantKey];
                foreach (string effectedEntry in userVariant.effectedJsons)
                {
                    // A variant may list only some sections, and the rest keep the default folder.
                    // Only the ten names read below affect what is loaded.
                    usedDataVariants[effectedEntry] = userVariant.folder;
                }
            }

            Debug.LogFormat("[ConfigFactory] Data variant key: {0}", variantKey);


            return new ConfigData
            {
                crops = CropFactory.CreateDefault(GetDataPath(usedDataVariants["crop"], "crop")),
                unidentifiedCrop = UnidentifiedCropFactory.CreateDefault(GetDataPath(usedDataVariants["unidentifiedCrop"], "unidentifiedCrop")),
                buildings = BuildingFactory.CreateDefault(GetDataPath(usedDataVariants["building"], "building")),
                grid = GridUtils.CreateGridConfigData(GetDataPath(usedDataVariants["grid"], "grid")),
                orders = OrderProvider.CreateConfigData(GetDataPath(usedDataVariants["orders"], "orders")),
                products = ProductFactory.CreateDefault(GetDataPath(usedDataVariants["product"], "product")),
                decoration = DecorationFactory.CreateDefault(GetDataPath(usedDataVariants["decoration"], "decoration")),
                animals = AnimalFactory.CreateDefault(GetDataPath(usedDataVariants["animal"], "animal")),
                dailyChallenges = DailyChallengeConfigFactory.CreateDefault(GetDataPath(usedDataVariants["dailyChallenge"], "dailyChallenge")),
                ads = AdsConfigFactory.CreateDefault(GetDataPath(usedDataVariants["ads"], "ads")),
            };
        }

        /// <summary>
        /// Builds a Resources path: folder "f" and file "crop" give "Data/f/crop".
        /// </summary>
        private static string GetDataPath(string folderName, string fileName)
        {
            return DATA_FOLDER + folderName + "/" + fileName;
        }
    }

    public class DataABTestConfig
    {
        public string defaultFolder;
        public bool testModeEnabled;
        public string testVariant;

        public Dictionary<string, DataABTestVariant> variants;
    }

    /// <summary>
    /// folder replaces the default folder for each section named in effectedJsons.
    /// </summary>
    public class DataABTestVariant
    {
        public string folder;
        public List<string> effectedJsons;
    }
}
