/*
 * Central UI hub that gathers every window and page under this object at Start and finds them by
 * exact type and optional name. It sends web API requests as coroutines that post numbered form
 * fields with a session header to ServiceUrl plus an action path. The JSON response is turned into
 * a ServiceReturn whose default data is converted to T before the callback. A frame counter set by
 * each call shows a loading window after 30 frames and hides it after 900 frames or when the
 * response arrives. It also loads remote images into RawImages and caches them as PNG files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Model.Logic;
using UnityEngine.UI;
using Newtonsoft.Json;

public class AppUI : ObjectBase
{
    /// <summary>
    /// Assigned in Awake; the static GetWindow and GetPage read their lists through it.
    /// </summary>
    public static AppUI Instance;

    //第一个DialogName
    public string FirstPageName;
    public string ServiceUrl = LConfig.GetValue("ServiceUrl");

    private Vector2 first = Vector2.zero;
    private Vector2 second = Vector2.zero;

    //所有弹出框
    private List<WindowBase> WindowsList = new List<WindowBase>();
    private List<PageBase> PageList = new List<PageBase>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Passing true includes inactive children, so hidden windows and pages can still be found
        // later.
        foreach (var item in this.GetComponentsInChildren<WindowBase>(true))
        {
            WindowsList.Add(item);
        }
        foreach (var item in this.GetComponentsInChildren<PageBase>(true))
        {
            PageList.Add(item);
        }

        //DialogName不空就自动跳转到DialogName
        if (!string.IsNullOrEmpty(FirstPageName))
        {
            // Passing an empty name returns the first PagesWindow regardless of its object name.
            PagesWindow window = GetWindow<PagesWindow>("");
            if (window != null)
                window.ShowPage(FirstPageName);
        }
    }


    /// <summary>
    /// 调用WebApi开始时Frame
    /// </summary>
    float CallWebApiStartFrameCount = 0;
    public GameObject UIBack;
    public Camera UICamera;
    public void Update()
    {
        if (CallWebApiStartFrameCount > 0)
        {
            // The gap is measured in frames, not seconds: 15 * 60 = 900. For example, a call
            // started at frame 100 shows the loading window from frame 131 and hides it again
            // after frame 1000 if there is still no reply.
            if (Time.frameCount - CallWebApiStartFrameCount > 15 * 60)
            {
                //隐藏数据加载窗口
                GetWindow<DataLoadingWindow>("").Hide();
            }
            else if (Time.frameCount - CallWebApiStartFrameCount > 30)
            {
                //显示数据加载窗口
                GetWindow<DataLoadingWindow>("").Show();
            }
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void CallWebApi<T>(string action, Action<ServiceReturn> backAction, params object[] pars)
    {
        // Only one start frame is kept, so overlapping calls share one timer and the first reply
        // clears it for all.
        CallWebApiStartFrameCount = Time.frameCount;
        StartCoroutine(WebApi<T>(action, backAction, null, pars));
    }

    public void UploadFile<T>(Action<ServiceReturn> backAction, string serverdir, string filename, byte[] filedata)
    {
        CallWebApiStartFrameCount = Time.frameCount;
        StartCoroutine(WebApi<T>("File/Upload", backAction, filedata, serverdir, filename));
    }

    IEnumerator WebApi<T>(string action, Action<ServiceReturn> backAction, byte[] filedata, params object[] pars)
    {
        string url = ServiceUrl + action;
        WWWForm form = new WWWForm();
        // Arguments become fields par0, par1, and so on. Classes other than string, DateTime, Type
        // subclasses, enums, int and float are sent as JSON, and the rest via ToString. For
        // example, ("abc", 5, someObject) gives par0=abc, par1=5, and par2 as JSON text.
        for (int i = 0; i < pars.Length; i++)
        {
            if (pars[i] == null)
                form.AddField("par" + i, "null");
            else
            {
                Type parType = pars[i].GetType();
                if (parType.IsClass && parType != typeof(string) && parType != typeof(DateTime) &&
                    parType.BaseType != typeof(Type) && !parType.IsEnum && parType != typeof(int) && parType != typeof(float))
                    form.AddField("par" + i, JsonConvert.SerializeObject(pars[i]));
                else
                    form.AddField("par" + i, pars[i].ToString());
            }
        }
        // When there is no file and no field, a placeholder par0="none" is added so the form body
        // is never empty.
        if (filedata != null)
            form.AddBinaryData("filedata", filedata);
        else if (form.data.Length <= 0)
            form.AddField("par0", "none");
        var headers = form.headers;

        // The session key goes in a request header, not in the form.
        headers.Add("SessionKey", Assets.Scripts.Session.GetSessionKey());
        WWW www = new WWW(url, form.data, headers);

        yield return www;
        //隐藏数据加载窗口
        CallWebApiStartFrameCount = 0;

        if (!string.IsNullOrEmpty(www.error))
        {
            //显示错误
            GetWindow<HintBoxWindow>("").Show(www.error);
        }
        else
        {
            ServiceReturn jsData = JsonConvert.DeserializeObject<ServiceReturn>(www.text);
            // Deserialization uses the default ServiceReturn constructor, so a response without
            // IsSucceed reads as a failure.
            if (jsData.IsSucceed == false)
            {
                //显示错误
                GetWindow<HintBoxWindow>("").Show(jsData.Message);
            }
            else
            {
                try
                {
                    Type tType = typeof(T);
                    // GetData() with no key returns the first data entry. Simple types are
                    // converted with Convert.ChangeType, enums are parsed by name, and any other T
                    // is deserialized from the entry's JSON text. The result then replaces or adds
                    // the "[default]" entry.
                    if (tType == typeof(string) || tType == typeof(DateTime) || tType.BaseType == typeof(Type) || tType == typeof(int) || tType == typeof(float) || tType == typeof(bool))
                        jsData.SetData(Convert.ChangeType(jsData.GetData(), tType));
                    else if (tType.IsEnum)
                        jsData.SetData(Enum.Parse(typeof(T), jsData.GetData().ToString()));
                    else if (jsData.GetData() == null)
                        jsData.SetData(null);
                    else
                    {
                        T parModel = JsonConvert.DeserializeObject<T>(jsData.GetData().ToString());
                        jsData.SetData(parModel);
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log("错误:" + ex.Message + " " + ex.StackTrace);
                    ////显示错误
                    GetWindow<HintBoxWindow>("").Show(ex.Message);
                }
                // The callback runs only on success, and still runs after a conversion exception,
                // carrying the unconverted data.
                backAction(jsData);
            }
        }
        // Reached on every outcome, so the loading window is always hidden once the request
        // finishes.
        GetWindow<DataLoadingWindow>("").Hide();
    }


    public void ShowImage(RawImage image, string path, string defaultFace = null)
    {
        if (string.IsNullOrEmpty(path))
            return;

        string url = "";
        // Only paths beginning with "http:" are taken as full URLs; anything else is appended to
        // ServiceUrl.
        if (path.StartsWith("http:"))
            url = path;
        else
            url = ServiceUrl + path;

        string imgUrl = "file://" + FileHelper.GetWriteAblePath() + "/" + url.GetHashCode().ToString();
        string imgFile = FileHelper.GetWriteAblePath() + "/" + url.GetHashCode().ToString();
        if (File.Exists(imgFile))
            StartCoroutine(LoadImage(image, imgUrl, imgFile));
        else
            StartCoroutine(LoadImage(image, url, imgFile));
    }

    private IEnumerator LoadImage(RawImage image, string url, string path)
    {
        WWW www = new WWW(url);
        yield return www;
        image.texture = www.texture;
        // Only downloads over "http:" that had no error are written back as PNG. Loads from the
        // cache are not rewritten.
        if (url.StartsWith("http:") && string.IsNullOrEmpty(www.error))
        {
            byte[] bytes = ((Texture2D)image.texture).EncodeToPNG();
            File.WriteAllBytes(path, bytes);
        }
    }


    #region 全局公共方法

    /// <summary>
    /// 获取窗口
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <returns></returns>
    public static T GetWindow<T>(string name = "") where T : WindowBase
    {
        // The type must match exactly, so subclasses of T are not returned. Null comes back when
        // nothing matches.
        if (!string.IsNullOrEmpty(name))
            return (T)Instance.WindowsList.FirstOrDefault(c => c.name == name && c.GetType() == typeof(T));
        else
            return (T)Instance.WindowsList.FirstOrDefault(c => c.GetType() == typeof(T));
    }

    /// <summary>
    /// Works like GetWindow but over pages: the first exact-type match is returned, and the name is
    /// checked only when one is given.
    /// </summary>
    public static T GetPage<T>(string name = "") where T : PageBase
    {
        if (!string.IsNullOrEmpty(name))
        {
            foreach (var item in Instance.PageList)
            {
                if (item.GetType() == typeof(T) && item.name == name)
                    return (T)item;
            }
        }
        else
        {
            foreach (var item in Instance.PageList)
            {
                if (item.GetType() == typeof(T))
                    return (T)item;
            }
        }
        return null;
    }
    #endregion
}
