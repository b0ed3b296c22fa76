/*
 * Keeps a pool of sound objects, each an inactive GameObject carrying an AudioSource and a
 * SoundCtr, shared through the static AudioPool. LoadAudioToPool has to run first. It gets a
 * source root, either one already in the scene or, in the editor only, one built by walking
 * Resources/SoundClips. It hands the root's children to AudioPool.LoadPools and then destroys the
 * root. CreateAudio takes a pooled object by the key address + name and can build a new one from
 * the clip when the pool has none, while DestroyAudio and DestroyAll give objects back to the pool
 * or destroy the ones it refuses.
 */
using System;
using System.IO;
using Assets.Scripts;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// 声音对象池类
    /// 替代类ObjectPool
    /// </summary>
    public class AudioPoolManager
    {
        private static int AudioPoolSize = 4;
        private static String AudioPoolName = "AudioPoolManager";
        private static ObjectPoolManager AudioPool = new ObjectPoolManager();

        private const string AudioPoolResourceName = "AudioResourcePool";

        /// <summary>
        /// 随机创建一个没有使用过的AudioSource对象，并且自动播放拥有的AudioClip。
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static GameObject CreateAudio(String address,string name, bool isCreate)
        {
            // The lookup key is the plain concatenation of address and name. A pooled object has
            // Init called on its SoundCtr, when it has one, and is moved to local zero before it
            // is returned.
            GameObject change = AudioPool.SpawnObject(address + name);
            if (change != null)
            {
               
                SoundCtr ctr = change.GetComponent<SoundCtr>();
                if (ctr)
                {
                    ctr.Init();
                }
                change.transform.localPosition = Vector3.zero;
                return change;
            }
            // When isCreate is false, a pool miss simply yields null. Otherwise a new object is
            // built from Sound.GetAudioClip and is never handed to AudioPool here, so DestroyAudio
            // ends in Utility.Destroy for it if DespawnObject returns false.
            if (isCreate)
            {
                Debug.Log("audio not  in pool :"+ address + name);
                AudioClip clip = Sound.GetAudioClip(address + name);
                // A missing clip gives null rather than an empty object.
                if (clip == null)
                    return null;
                GameObject change2 = new GameObject();
                change2.name = (address + name);
                change2.AddComponent<AudioSource>().clip = clip;
                change2.transform.localPosition = Vector3.zero;
                change2.AddComponent<SoundCtr>().Init();
                return change2;
            }
            return null;
        }

        /// <summary>
        /// 销毁所有声音特效
        /// </summary>
        public static void DestroyAll()
        {
            foreach (var item in AudioPool.ListAllNotDespawnObject())
            {
                if (item == null)
                    continue;
                DestroyAudio(item);
            }
        }

        /// <summary>
        /// 销毁特效音频对象
        /// </summary>
        /// <param name="audioObj"></param>
        public static void DestroyAudio(GameObject audioObj)
        {
            // Returns early when AudioPool reports the object as already pooled, before the
            // playing-sounds list is touched.
            if ( AudioPool.IsInPool(audioObj))
                return;
            // The object is dropped from the global playing-sounds list before it is despawned;
            // when no settings are found that step is skipped.
            var settings = GlobalSoundSettings.GetSoundSettings();
            if (settings != null )
                if ( settings.GetPlayingSounds().Contains(audioObj))
                    settings.GetPlayingSounds().Remove(audioObj);

            if (AudioPool.DespawnObject(audioObj) == false)
            {
                Utility.Destroy(audioObj);
            }
        }

        //创建AudioSource并将实体化对象添加到对象池
        public static void LoadAudioToPool()
        {
            if (GameObject.Find(AudioPoolName))//之前已经实例化了对象池
            {
                return;
            }


            // Outside the editor this is null unless the scene already holds a root named
            // AudioResourcePool, and then nothing is loaded.
            GameObject resRoot = CreateOrGetPoolSourceObjects();
            if (resRoot == null)
            {
                return;
            }

            
            //传入AudioSource对象列表
            AudioPool.LoadPools(AudioPoolName, AudioPoolSize, resRoot.transform);
            //销毁展示用的AudioSource对象列表
            Utility.Destroy(resRoot);

        }


        public static GameObject CreateOrGetPoolSourceObjects()
        {
            // A root already present in the scene is used as is, in the editor and in builds
            // alike.
            GameObject resRoot = (GameObject)GameObject.Find(AudioPoolResourceName);
            if (resRoot == null)
            {
                if (UnityEngine.Application.isEditor == false)//只有编辑器里才实例化
                    return resRoot;//那么返回空
                // In the editor streamingAssetsPath is Assets/StreamingAssets, so parentDir is the
                // Assets folder and the scan starts at Assets\Resources\SoundClips.
                string assetsPath =  UnityEngine.Application.streamingAssetsPath;
                string parentDir = System.IO.Path.GetDirectoryName(assetsPath);
                string resourceDir = parentDir + "\\Resources\\";
                string dirPath = parentDir + "\\Resources\\SoundClips";
                resRoot = new GameObject();
                resRoot.name = AudioPoolResourceName;

                CreatePoolSourceObjectsByDir(dirPath, resourceDir, resRoot);
            }
            return resRoot;
        }

        public static void CreatePoolSourceObjectsByDir(string dirPath, string resourceDir, GameObject resourceRoot)
        {
            // Recurses depth first into every subfolder except those named BackGroundMusic, at any
            // depth, then handles this folder's own files.
            DirectoryInfo raw = new DirectoryInfo(dirPath);
            foreach (DirectoryInfo dir in raw.GetDirectories())
            {
                if (dir.Name == "BackGroundMusic")
                    continue;

                CreatePoolSourceObjectsByDir(dir.FullName, resourceDir, resourceRoot);//递归查询文件夹
            }

            foreach (FileInfo file in raw.GetFiles())
            {
                if (file.Extension == ".meta")
                    continue;
                // Turns the file path into a Resources-relative name without extension. With
                // backslash paths, Assets\Resources\SoundClips\UI\click.wav becomes
                // SoundClips/UI/click, the form Resources.Load takes.
                string resName = ((file.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(file.Name)).Replace(resourceDir, "")).Replace("\\", "/");
                AudioClip prefab = Resources.Load<AudioClip>(resName);
                // Files that do not load as an AudioClip are skipped.
                if (prefab == null)
                    continue;
                // Each child is an empty object built by hand: inactive, named with its Resources
                // path, holding an AudioSource with the clip and an initialised SoundCtr.
                GameObject tempObj = new GameObject();
                tempObj.SetActive(false); ;//隐藏它
                tempObj.name = resName;
                tempObj.transform.SetParent(resourceRoot.transform); ;//将新对象添加到资源池中展现用的根节点
                tempObj.AddComponent<AudioSource>().clip = prefab; ;//将实体化对象添加到新对象上

                SoundCtr soundCtr = tempObj.AddComponent<SoundCtr>();
                soundCtr.Init();
            }
        }

    }



}
