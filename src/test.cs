/*
 * Stores string values as per-key files under a PlayerPrefs folder in the writable path, each
 * passed through CryptoHelper.HttpBase64Encode and written as UTF-8, and can move one key's file
 * to another key. The component also times data cache loading at start, loads three asset bundles
 * in turn in a coroutine, and pushes its rigidbody with a gravity-sized force.
 */
using Lemon.Security;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public class test : MonoBehaviour
{
    public GameObject skillCastor;
    public int State = 0;
    public bool IsUseGravity = false;
    private float oldAxis8;

    void Start()
    {
        // Times two back-to-back loads so the log shows a first call's cost beside a repeat
        // call's.
        System.DateTime date1 = System.DateTime.Now;
        Assets.Scripts.Model.DAL.DBase.LoadAllDataToCache();
        Debug.Log("LoadAllDataToCache total:" + (DateTime.Now - date1).TotalMilliseconds);
        date1 = System.DateTime.Now;
        Assets.Scripts.Model.DAL.DBase.LoadAllDataToCache();
        Debug.Log("LoadAllDataToCache total:" + (DateTime.Now - date1).TotalMilliseconds);
    }



    // Update is called once per frame
    void Update()
    {
    }

    void OldUpdate()
    {
        if (IsUseGravity)
        {
            // Cleared first so the write-and-move below runs once each time the flag is set.
            IsUseGravity = false;

            string key = "testtemp";
            string value = "adadadadada";
            string value2 = "test";
            string prefsPath = Assets.Scripts.Utility.GeWriteAblePath() + "PlayerPrefs/";
            string filename = prefsPath + key + ".prefs";
            byte[] data = UTF8Encoding.UTF8.GetBytes(CryptoHelper.HttpBase64Encode(value));
            if (!Directory.Exists(prefsPath))
            {
                Directory.CreateDirectory(prefsPath);
            }
            // A missing file is created and written; an existing one is overwritten whole, so no
            // older bytes remain past the new length.
            if (!File.Exists(filename))
            {
                FileStream sm = File.Create(filename);
                sm.Write(data, 0, data.Length);
                sm.Close();
            }
            else
            {
                File.WriteAllBytes(filename, data);
            }

            // Moves the file just written from key testtemp to key test, replacing any existing
            // test file.
            PlayerPrefsCopyTo(key, value2);
        }
    }

    void FixedUpdate()
    {
    }

    IEnumerator DownloadAssetAndScene()
    {

        string uri1 = "file:///E:/classa.assetbundle";
        using (WWW assetTP = new WWW(uri1))
        {
            // Yielding the WWW waits for the download; Unload(false) frees the bundle but keeps
            // loaded or instantiated objects.
            yield return assetTP;
            AssetBundle asset = assetTP.assetBundle;
            asset.LoadAllAssets();
            asset.Unload(false);
            yield return new WaitForSeconds(1.0f);
        }

        string uri2 = "file:///E:/cba.assetbundle";
        using (WWW assetTP = new WWW(uri2))
        {
            yield return assetTP;
            AssetBundle asset = assetTP.assetBundle;
            Instantiate(asset.LoadAsset("cba", typeof(GameObject)));
            asset.Unload(false);
            yield return new WaitForSeconds(1.0f);
        }

        string uri3 = "file:///E:/cbb.assetbundle";
        using (WWW assetTP = new WWW(uri3))
        {
            yield return assetTP;
            AssetBundle asset = assetTP.assetBundle;
            Instantiate(asset.LoadAsset("cbb", typeof(GameObject)));
            asset.Unload(false);
        }
    }

    private void UseGravity(bool isOverlay)
    {
        Rigidbody rigidbody = this.gameObject.GetComponent<Rigidbody>();
        if (!IsUseGravity) return;
        // With mass 2 and gravity y of -9.81 the force is (0, -19.62, 0).
        Vector3 force = new Vector3(0, rigidbody.mass * Physics.gravity.y, 0);
        rigidbody.AddForce(force);
    }

    public void PlayerPrefsSetString(string key, string value)
    {

        string prefsPath = Assets.Scripts.Utility.GeWriteAblePath() + "PlayerPrefs/";
        // Each key gets its own file, so key score becomes PlayerPrefs/score.prefs.
        string filename =  prefsPath + key + ".prefs";
        byte[] data = UTF8Encoding.UTF8.GetBytes(CryptoHelper.HttpBase64Encode(value));
        if (!Directory.Exists(prefsPath))
        {
            Directory.CreateDirectory(prefsPath);
        }
        if (!File.Exists(filename))
        {
            FileStream sm = File.Create(filename);
            sm.Write(data, 0, data.Length);
            sm.Close();
        }
        else
        {
            File.WriteAllBytes(filename, data);
        }
    }

    public void PlayerPrefsCopyTo(string source,string target)
    {
        string prefsPath = Assets.Scripts.Utility.GeWriteAblePath() + "PlayerPrefs/";
        string sourcefile = prefsPath+source + ".prefs";
        // Returns silently when the folder or source file is absent.
        if (!Directory.Exists(prefsPath))
        {
            return;
        }
        if (!File.Exists(sourcefile))
        {
            return;
        }
        string targetfile = prefsPath + target + ".prefs";
        try
        {
            // A failed copy skips the delete and keeps the source; a failed delete after a good
            // copy leaves both files; either failure is only logged.
            File.Copy(sourcefile, targetfile, true);
            File.Delete(sourcefile);
        }
        catch (Exception ex)
        {
            Debug.Log("Move PlayerPrefs Error:" + ex.Message+" "+ ex.StackTrace);
        }
    }
}
