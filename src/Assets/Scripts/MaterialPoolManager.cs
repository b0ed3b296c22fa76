/*
 * Recycles Material instances by name. LoadToPools fills a list of PoolSize copies for each of a
 * fixed set of names. Create takes from that list or loads a new copy from Resources/Materials,
 * and Destroy puts a material back. Lists exist only for names loaded by LoadToPools, so Create
 * for any other name always builds a new copy.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Assets.Scripts
{
    public class MaterialPoolManager
    {
        private static int PoolSize =20;

        static Dictionary<string, List<Material>> MaterialCache = new Dictionary<string, List<Material>>();

        public static bool IsLoadComplated = false;


        public static Material Create(string name)
        {
            Material material = null;
            if (MaterialCache.ContainsKey(name))
            {
                List<Material> pooledMaterials = MaterialCache[name];
                if (pooledMaterials.Count > 0)
                {
                    // Takes from the front of the list; once a list is empty, further calls make
                    // new copies until materials are given back.
                    material = pooledMaterials[0];
                    pooledMaterials.RemoveAt(0);
                }
            }
            if (!material)
            {
                material = RealCreate(name);
            }
            return material;
        }

        private static Material RealCreate(string name)
        {
            Material material = new Material(Resources.Load("Materials/" + name) as Material);
           

            if (!material)
            {
                Debug.Log("没找到材质" + name);
            }
            else
            {
                // The name is set to the requested name, which Destroy uses as the pool key, so a
                // caller that renames the material keeps it out of the pool.
                material.name = name;
            }

            return material;
        }

        public static void Destroy(Material metaril)
        {
            // Materials whose name has no list are ignored, and one already in its list is not
            // added twice.
            if (!MaterialCache.ContainsKey(metaril.name))
            {
                return;
            }
            if (MaterialCache[metaril.name].Contains(metaril))
            {
                return;
            }
            MaterialCache[metaril.name].Add(metaril);
        }

        //创建对象并将实体化对象添加到物体池
        public static void LoadToPools()
        {
            if (IsLoadComplated)
            {
                return;
            }
            IsLoadComplated = true;

            List<String> arrMaterialName = new List<string>();
            arrMaterialName.Add("Hit_white");
            arrMaterialName.Add("body_ice");

            MaterialCache.Clear();
            

            foreach (var materialName in arrMaterialName)
            {
                List<Material> pool = new List<Material>();
                MaterialCache.Add(materialName, pool);

                // Each name gets PoolSize copies, so with 20 and two names, 40 materials are made
                // up front.
                for (int j = 0; j < PoolSize; j++)
                {
                    Material material = RealCreate(materialName);
                    pool.Add(material);
                }
            }
        }
    }

}
