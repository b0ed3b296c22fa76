using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts
{
    public class Utility
    {
        public static bool NotChangeFightModel = false;

        /// <summary>
        /// Joins the fixed prefix, every parameter in order and the fixed suffix, hashes the UTF-8
        /// bytes with MD5 and returns 32 lowercase hex characters once BitConverter's dashes are
        /// removed. Parameters are joined with no separator, so ("ab", "c") and ("a", "bc") give
        /// the same sign.
        /// </summary>
        public static string MakeSign(params string[] pars)
        {
            StringBuilder signSb = new StringBuilder();
            // 前缀
            signSb.Append("SIGN_PREFIX");

            // 一些参数
            for (int i = 0; i < pars.Length; i++)
            {
                signSb.Append(pars[i]);
            }

            // 后缀
            signSb.Append("SIGN_SUFFIX");

            //md5加密
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] t = Encoding.UTF8.GetBytes(signSb.ToString());
            return BitConverter.ToString(md5.ComputeHash(t)).Replace("-", "").ToLower();
        }

        /// <summary> 
        /// 返回父物体下第一个名称匹配到的子物体（不区分大小写）
        /// </summary> 
        /// <param name="parent">父物体</param> 
        /// <param name="name">子物体的物体名</param> 
        /// <returns></returns> 
        public static Transform FindChild(Transform parent, string name)
        {
            // GetComponentsInChildren includes the parent itself and, with true, inactive
            // children, so the parent is skipped explicitly; names are compared after ToLower, and
            // the first match in the returned order wins.
            foreach (Transform item in parent.GetComponentsInChildren<Transform>(true))
            {
                if (item != parent && item.name.ToLower() == name.ToLower())
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same match as FindChild but collects every hit; it returns an empty list, never
        /// null, when nothing matches.
        /// </summary>
        public static List<Transform> FindAllChild(Transform parent, string name)
        {
            List<Transform> _transformList = new List<Transform>();
            foreach (Transform item in parent.GetComponentsInChildren<Transform>(true))
            {
                if (item != parent && item.name.ToLower() == name.ToLower())
                {
                    _transformList.Add(item);
                }
            }

            return _transformList;
        }

        public static List<Transform> FindAllChildStartName(Transform parent, string name)
        {
            List<Transform> _transformList = new List<Transform>();
            // Unlike the two methods above, this skips inactive objects, and the prefix test is
            // case-sensitive.
            foreach (Transform item in parent.GetComponentsInChildren<Transform>())
            {
                if (item != parent && item.name.StartsWith(name) && item.gameObject.activeInHierarchy)
                {
                    _transformList.Add(item);
                }
            }

            return _transformList;
        }


        /// <summary>
        /// 根据RGB，计算当前的标准化颜色【0-1】
        /// </summary>
        public static Color ConvertToColor(float r, float g, float b, float a)
        {
            // Only r, g and b are divided by 255; a must already be in 0-1. Example: (255, 128, 0,
            // 1) gives (1, about 0.502, 0, 1).
            return new Color((r / 255.0f), (g / 255.0f), (b / 255.0f), a);
        }

        /// <summary>
        /// 获得Animator动画状态机的状态名字
        /// </summary>
        /// <returns>动画名称</returns>
        public static string GetAnimatorCurrentStateName(Animator animator, AnimatorStateInfo stateInfo)
        {
            if (animator == null || animator.runtimeAnimatorController == null)
            {
                return string.Empty;
            }
            // The state's short name hash is compared with the hash of each clip name, so a name
            // is found only when the state is named exactly like one of the controller's clips;
            // otherwise the result is empty.
            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            foreach (AnimationClip animClip in clips)
            {
                if (stateInfo.shortNameHash == Animator.StringToHash(animClip.name))
                {
                    return animClip.name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取指定文件路径下的，指定后缀文件名称
        /// </summary>
        public static List<string> GetFilesName(string path, string fileType)
        {
             // path is appended to the working directory with no separator, so it should start
             // with one. fileType lists extensions with dots, separated by '|', and each file's
             // lowercased extension is checked against them: ".png|.jpg" accepts a.PNG but not
             // a.bmp. Only the top folder is read.
             var fileList=Directory.GetFiles(Environment.CurrentDirectory + path).ToList().Where(s => fileType.Split('|').Contains(Path.GetExtension(s).ToLower())).ToList();
            List<string> fileNameList = new List<string>();
            foreach (var item in fileList)
            {
                fileNameList.Add(Path.GetFileNameWithoutExtension(item));
            }
            return fileNameList;
        }

        /// <summary>
        /// 获取unity framework标准渲染时间（60帧）
        /// </summary>
        public static float GetStandardFrameTime()
        {
            // One sixtieth of a second, rounded to float.
            return 0.016666668f;
        }

        /// <summary>
        /// 截图摄像头并保存到本地
        /// </summary>
        /// <param name="camera">摄像头对象</param>
        /// <param name="rect">截屏区域</param>
        /// <param name="savePath">存储路径</param>
        public static Texture2D CaptureCamera(Camera camera, Rect rect,string savePath)
        {
            //创建一个RenderTexture对象
            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);

            //临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
            camera.targetTexture = rt;
            // Renders once into a render texture the size of rect, with no depth buffer.
            camera.Render();
            //激活这个rt, 并从中中读取像素。
            RenderTexture.active = rt;
            Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            // ReadPixels copies from the active render texture, which is why rt is made active
            // first.
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();

            //重置相关参数
            camera.targetTexture = null;
            // The camera renders again after its target is cleared, and then rt is released at
            // once.
            camera.Render();
            RenderTexture.active = null;
            Texture.DestroyImmediate(rt);

            //图片保存
            byte[] bytes = screenShot.EncodeToPNG();
            string dirName = Path.GetDirectoryName(savePath);

            // Missing folders on the save path are created before the PNG is written; the returned
            // texture stays alive for the caller.
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            File.WriteAllBytes(savePath, bytes);
            return screenShot;
        }

        /// <summary>
        /// 获取指定游戏地址
        /// </summary>
        /// <returns></returns>
        public static string GetStramingAssetsPath()
        {
            string path = "";

            // Creates the StreamingAssets folder under Application.dataPath if it is missing; the
            // result ends with a slash.
            path = Application.dataPath + "/StreamingAssets/";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        /// <summary>
        /// 获取可写入地址
        /// </summary>
        /// <returns></returns>
        public static string GeWriteAblePath()
        {
            // Ends with a slash so a file name can follow directly.
            return Application.persistentDataPath + "/";
        }

        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="path">文件夹地址</param>
        /// <param name="name">文件名称</param>
        /// <param name="info">文件内容</param>
        public static void CreateFile(string path, string name, byte[] info)
        {
            Stream fileData;
            // Folder and name are joined with a double slash; an existing file is truncated first,
            // so the new bytes replace all of its old content.
            FileInfo fileInfo = new FileInfo(path + "//" + name);
            if (!fileInfo.Exists)
            {
                fileData = fileInfo.Create();
            }
            else
            {
                fileData = fileInfo.Open(FileMode.Truncate, FileAccess.Write);
            }

            fileData.Write(info, 0, info.Length);
            fileData.Close();
            fileData.Dispose();
        }

        /// <summary>
        /// 从文件中读取资料
        /// </summary>
        /// <param name="path">文件夹</param>
        /// <param name="name">文件名称</param>
        /// <returns></returns>
        public List<string> LoadFile(string path, string name)
        {
            //使用流的形式读取
            StreamReader sr = null;
            // This is an instance method, unlike the rest of the class. A file that cannot be
            // opened gives null after logging, and an empty file gives an empty list.
            try
            {
                sr = File.OpenText(path + "//" + name);

            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("加载文件失败"+e.StackTrace);
                return null;
            }
            string line;
            List<string> dataList = new List<string>();
            while ((line = sr.ReadLine()) != null)
            {
                dataList.Add(line);
            }
            //关闭流
            sr.Close();
            //销毁流
            sr.Dispose();
            return dataList;
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        public static IEnumerator LoadTextureFromLocal(string path, GameObject sender, Action<Texture2D,GameObject> loadComplated)
        {
            // Must be run as a coroutine; path is turned into a file URL, and the callback gets
            // the texture with sender passed straight through.
            WWW w = new WWW("file:///" + path);
            yield return w;
            if (w.isDone)
            {
                loadComplated(w.texture,sender);
            }
        }

        /// <summary>
        /// 显示提示消息
        /// </summary>
        public static void ShowTips(string content, float? lifeTime = null)
        {
            // Shows content in the tips window in white, under the GameInteraction input code.
            AppUI.GetWindow<TipsBoxWindow>("").Show(Model.Logic.InputCode.GameInteraction, content, Color.white);
        }

        //显示大标题
        public static void ShowTitle(string content, float? lifeTime = null)
        {
        }

        //显示升级提示
        public static void ShowUpgrade(string content, float? lifeTime = null)
        {
        }

        /// <summary>
        /// 播放指定界面特效
        /// </summary>
        public static void EffectBegin(GameObject effectObj, bool isPlayerEffect)
        {
            // Order matters: ray lines are set up first, including inactive ones. Then every
            // active Delay gets the player flag while only root delays start, and last the
            // object's own EffectCtr begins.
            foreach (RayLineEffectCtr raycr in effectObj.GetComponentsInChildren<RayLineEffectCtr>(true))
            {
                raycr.Init();
            }
            //当前节点才启动延迟播放
            foreach (var item in effectObj.GetComponentsInChildren<GameObjects.Delay>())
            {
                item.IsPlayerEffect = isPlayerEffect;
                if (item.IsRoot)
                {
                    item.DelayStart();
                }
            }
            //当前节点启动开始播放
            EffectCtr cr=effectObj.GetComponent<EffectCtr>();
            if(cr!=null)
            {
                cr.Begin();
            }
        }

        public static void DebugLog(string msg)
        {
        }

        /// <summary>
        /// 游戏物体飞到不同位置
        /// </summary>
        public static void GameObjectFlyTo(GameObject obj, Vector3 toP, Action onComplated = null,float time=0.2f)
        {
            // A clone at the same parent and position makes the flight while the original is
            // hidden. At the end the original is shown again, the clone is destroyed and
            // onComplated is called.
            GameObject newIcon = UnityEngine.Object.Instantiate(obj, obj.transform.parent);
            newIcon.transform.position = obj.transform.position;
            obj.SetActive(false);

            Sequence seq = DOTween.Sequence();
            seq.Append(newIcon.transform.DOMove(toP, time));
            seq.AppendCallback(() => {
                obj.SetActive(true);
                Destroy(newIcon);
                onComplated?.Invoke();
            });
            // SetUpdate(true) makes the tween ignore Time.timeScale, so it still runs while the
            // game is paused.
            seq.SetUpdate(true);
        }

        /// <summary>
        /// 获取所有传送门数量
        /// </summary>
        /// <returns></returns>
        public static int GetAllTransmissionPointCount()
        {
            //获取传送门位置
            int count = 0;
            GateController gateController = Model.Logic.LMapStatus.GetCurrentGateController();
            if (gateController == null)
            {
                return 0;
            }
            Model.Logic.LPlayerStatus.GetCurrentPlayer();
            MapBlockCtr curBlock = Model.Logic.LMapStatus.GetCurrentGateController().GetPlayerInArea();
            // Counts objects that have a TransmissionPointObj and whose parent's DoorObj is at
            // step 1. In MultiPlayers mode every such point counts, in Roguelike only points in
            // the player's current block count, and in other modes none count.
            foreach (var item in gateController.allObjList)
            {
                if (item.Value != null)
                {
                    TransmissionPointObj tpo = item.Value.GetComponent<TransmissionPointObj>();
                    if (tpo != null)
                    {
                        if (Model.DAL.StatusManager.Instance.GStatus.GameModel == Model.GameModelType.MultiPlayers || (Model.DAL.StatusManager.Instance.GStatus.GameModel == Model.GameModelType.Roguelike && curBlock.BlockName == tpo.BlockName))
                        {
                            DoorObj doorObj = item.Value.transform.parent.GetComponent<DoorObj>();
                            if (doorObj && doorObj.CurrentStep == 1)
                            {
                                count++;
                            }
                        } 
                    }
                }
            }
            return  count;
        }

        /// <summary>
        /// 碰撞忽略操作
        /// </summary>
        public static void PhysicsIgnoreCollosion(GameObject target1, GameObject target2, bool isIgnore = true)
        {
            // Every collider on one object is paired with every collider on the other, but child
            // colliders are not included; isIgnore sets the result for each pair, so pass false to
            // restore collisions.
            foreach (var c1 in target1.GetComponents<Collider>())
            {
                foreach (var c2 in target2.GetComponents<Collider>())
                {
                    if (target1.GetComponent<CharInstanceModel>() && target2.GetComponent<CharInstanceModel>() && isIgnore == false && target1.GetComponent<CharInstanceModel>().RoleStatus.SideNum != target2.GetComponent<CharInstanceModel>().RoleStatus.SideNum)
                    {
                        Physics.IgnoreCollision(c1, c2, isIgnore);
                    }
                    else
                    {
                        Physics.IgnoreCollision(c1, c2, isIgnore);
                    }
                }
            }
        }

        /// <summary>
        /// 计算点到矩形区域的最近距离
        /// </summary>
        public static float GetMinDistanceToRect(Vector2 point, Rect rect)
        {
            if (rect.Contains(point))
                return 0;

            // Inside the x span, the distance is vertical to the nearer edge: for rect (0, 0, 10,
            // 10) and point (5, 12), it is min(12, 2) = 2.
            if (point.x >= rect.xMin && point.x <= rect.xMax)
            {
                float d = Mathf.Abs(point.y - rect.yMin);
                float d2 = Mathf.Abs(point.y - rect.yMax);
                return Mathf.Min(d, d2);
            }
            if (point.y >= rect.yMin && point.y <= rect.yMax)
            {
                float d = Mathf.Abs(point.x - rect.xMin);
                float d2 = Mathf.Abs(point.x - rect.xMax);
                return Mathf.Min(d, d2);
            }

            // Outside both spans, the nearest corner is used: point (-3, -4) to corner (0, 0)
            // gives 5.
            if (point.x < rect.xMin && point.y < rect.yMin)
                return Vector2.Distance(point, rect.min);
            if (point.x > rect.xMax && point.y > rect.yMax)
                return Vector2.Distance(point, rect.max);
            if (point.x > rect.xMax && point.y > rect.yMax)
                return Vector2.Distance(point, rect.max);
            if(point.x < rect.xMin && point.y > rect.yMax)
                return Vector2.Distance(point, new Vector2(rect.xMin,rect.yMax));
            if (point.x > rect.xMax && point.y < rect.yMin)
                return Vector2.Distance(point, new Vector2(rect.xMax,rect.yMin));

            return 0;
        }

        /// <summary>
        /// 游戏中销毁
        /// </summary>
        public static void Destroy(UnityEngine.Object obj)
        {
            // Unity's bool check also catches objects that are already destroyed, so a second call
            // just returns; Object.Destroy takes effect at the end of the frame.
            if (!obj)
            {
                return;
            }
            UnityEngine.Object.Destroy(obj);
        }

        public static object ConvertType(object sourceVal, Type type)
        {
            object t = null;
            // Dispatches on the target type. A null source gives "" for string, 0 for int and
            // false for bool, but the float, double and enum branches call ToString first and
            // throw. Enum names are matched ignoring case, and other types go to
            // Convert.ChangeType.
            if (type == typeof(string))
            {
                t = sourceVal == null ? "" : sourceVal.ToString();
            }
            else if (type == typeof(int))
            {
                t = Utility.ToInt(sourceVal);
            }
            else if (type == typeof(float) || type == typeof(Single))
            {
                t = Utility.ToFloat(sourceVal.ToString());
            }
            else if (type == typeof(double))
            {
                t = Utility.ToDouble(sourceVal.ToString());
            }
            else if (type == typeof(DateTime))
            {
                t = Convert.ToDateTime(sourceVal);
            }
            else if (type == typeof(bool))
            {
                t = Convert.ToBoolean(sourceVal);
            }
            else if (type.IsEnum)
            {
                t = Enum.Parse(type, sourceVal.ToString(), true);
            }
            else
            {
                t = Convert.ChangeType(sourceVal, type);
            }

            return t;
        }


        public static double ToDouble(object value)
        {
            // Null or blank text gives 0.
            if (value == null)
            {
                return 0;
            }
            var val = value.ToString().Trim();
            if (string.IsNullOrEmpty(val))
            {
                return 0;
            }
            double ret = 0;
            //阿拉伯语转换
            if (Application.systemLanguage == SystemLanguage.Arabic)
            {
                //大数字E+
                if (val.IndexOf("E") != -1)
                {
                    val = int.MaxValue.ToString();
                }
                //负号处理
                if (val.StartsWith("-"))
                {
                    val = "\u061C" + val;
                }
                if (!double.TryParse(val, System.Globalization.NumberStyles.Any, null, out ret))
                {
                    throw new Exception(string.Format("当前语言:{0},{1}转换为double失败,转换结果{2}", Application.systemLanguage, val, ret));
                }
                return ret;
            }
            else if (val.IndexOf('.') != -1 && val.IndexOfAny(new[] { 'e', 'E' }) == -1)
            {
                var sup = val.Split('.');
                var s1 = sup[0].Trim('-') == "" ? 0 : double.Parse(sup[0]);
                var s2 = sup[1] == "" ? 0 : double.Parse(sup[1]);
                if (val.StartsWith("-"))
                {
                    ret = s1 - s2 / GetLengthNum(sup[1].Length);
                }
                else
                {
                    ret = s1 + s2 / GetLengthNum(sup[1].Length);
                }
                return ret;
            }
            //原方法
            if (!double.TryParse(val, System.Globalization.NumberStyles.AllowDecimalPoint, null, out ret))
            {
                if (!double.TryParse(val, System.Globalization.NumberStyles.Any, null, out ret))
                {
                    throw new Exception(string.Format("当前语言:{0},{1}转换为double失败,转换结果{2}", Application.systemLanguage, val, ret));
                }
            }
            return ret;
        }
        public static double GetLengthNum(int length)
        {
            // Builds "1" followed by length zeros and parses it, giving 10 to the power of length:
            // 3 gives 1000.
            StringBuilder go = new StringBuilder();
            go.Append("1");
            for (int i = 0; i < length; i++)
            {
                go.Append("0");
            }
            return double.Parse(go.ToString());
        }
        public static float ToFloat(string value)
        {
            return Convert.ToSingle(ToDouble(value));
        }
        public static bool TryToFloat(string value, out float ret)
        {
            // Blank text is a failure, and any exception from ToFloat becomes false with 0.
            if (string.IsNullOrWhiteSpace(value))
            {
                ret = 0;
                return false;
            }
            try
            {
                ret = ToFloat(value);
                return true;
            }
            catch
            {
                ret = 0;
                return false;
            }
        }

        public static bool ToBool(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            // "0" and anything bool.TryParse rejects give false, so "1" is false too; "true" and
            // "false" are accepted in any case.
            if (value == "0")
            {
                return false;
            }
            bool ret = false;
            if (!bool.TryParse(value, out ret))
            {
                return false;
            }
            return ret;
        }

        public static bool TryToBool(string value, out bool ret)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                ret = false;
                return false;
            }
            // Unlike ToBool, "0" counts as a successful false, while "1" still fails.
            if (value == "0")
            {
                ret = false;
                return true;
            }
            if (!bool.TryParse(value, out ret))
            {
                return false;
            }
            return true;
        }

        public static int ToInt(object value)
        {
            int ret = 0;
            if (value == null)
            {
                return 0;
            }
            string str = value.ToString();
            //阿拉伯语转换
            if (Application.systemLanguage == SystemLanguage.Arabic)
            {
                //大数字E+
                if (str.IndexOf("E") != -1)
                {
                    str = int.MaxValue.ToString();
                }
                //负号处理
                if (str.StartsWith("-"))
                {
                    str = "\u061C" + str;
                }
            }
            if (!int.TryParse(str, System.Globalization.NumberStyles.Any, null, out ret))
            {
                throw new Exception(string.Format("当前语言:{0},{1}转换为int失败,转换结果{2}", Application.systemLanguage, value, ret));
            }
            return ret;
        }

        public static bool TryToInt(object value, out int retVal)
        {
            // null counts as success with 0, but blank text is a failure; parse errors from ToInt
            // become false.
            if (value == null)
            {
                retVal = 0;
                return true;
            }
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                retVal = 0;
                return false;
            }
            try
            {
                retVal = Utility.ToInt(value);
                return true;
            }
            catch
            {
                retVal = 0;
                return false;
            }
        }
    }
}
