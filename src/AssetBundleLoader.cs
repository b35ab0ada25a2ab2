/*
 * Loads four asset bundles packaged with the app, each in its own coroutine, and stores each one
 * in a matching field of the DatabaseManager singleton. InitFromStreamingAssets starts all four at
 * once and sets Result to InProgress. A shared counter marks completion, so callers poll Result
 * until it reads LoadingFinished.
 */
using System.Collections;
using UnityEngine;

public class AssetBundleLoader : MonoBehaviour
{
    private const string casesLocation = "cases";
    private const string weaponsLocation = "weapons";
    private const string stickersLocation = "stickers";
    private const string pinsLocation = "pin";

    public enum ResultState
    {
        None,
        InProgress,
        LoadingFinished,
        LoadingError
    }

    private ResultState result = ResultState.None;
    public ResultState Result
    {
        get
        {
            return result;
        }
    }

    /// <summary>
    /// Shared by all four coroutines and reset to zero on each init, so that the fourth coroutine
    /// to finish is the one that reports completion.
    /// </summary>
    private int numOfLoaded;

    public void InitFromStreamingAssets()
    {
        result = ResultState.InProgress;

        numOfLoaded = 0;

        StartCoroutine(LoadFromStreamingAssets(0, casesLocation));
        StartCoroutine(LoadFromStreamingAssets(1, weaponsLocation));
        StartCoroutine(LoadFromStreamingAssets(2, stickersLocation));
        StartCoroutine(LoadFromStreamingAssets(3, pinsLocation));
    }

    #region LoadFromStreamingAssets

    public IEnumerator LoadFromStreamingAssets(int type, string filename)
    {
        // The jar:file path with "!/assets/" addresses a file inside the Android APK's assets
        // folder, which is where packaged streaming assets live.
        WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
       
        yield return www;

        AssetBundle assetBundle = www.assetBundle;
       

        // Type indexes follow the start order in InitFromStreamingAssets: 0 is cases, 1 is
        // weapons, 2 is stickers and 3 is pins.
        if (type == 0)
        {
            Singleton<DatabaseManager>.Instance.caseAssets = assetBundle;
        }
        else if (type == 1)
        {
            Singleton<DatabaseManager>.Instance.weaponAsset = assetBundle;
        }
        else if (type == 2)
        {
            Singleton<DatabaseManager>.Instance.stickerAsset = assetBundle;
        }
        else if (type == 3)
        {
            Singleton<DatabaseManager>.Instance.pinsAsset = assetBundle;
        }

        // Each coroutine increments the counter exactly once, after its store.
        numOfLoaded++;

        www.Dispose();

        if (numOfLoaded >= 4)
        {
            result = ResultState.LoadingFinished;
        }
    }
    #endregion
}
