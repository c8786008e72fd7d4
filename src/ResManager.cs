using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads sprites and textures from Resources, StreamingAssets or the persistent data folder and
/// keeps each loaded asset until it is disposed while not cached. Callbacks come on a later frame.
/// </summary>
public class ResManager : MonoBehaviour
{
    #region Asset

    public enum AssetType
    {
        Sprite,
        TEXTURE,
    }

    public enum AssetPath
    {
        Resources,
        STREAMINGASSETS,
        PERSISTENTDATA,
    }

    [System.Serializable]
    public class Asset
    {
        public string url;
        public AssetType type;
        public AssetPath path;
        public bool cached;
        public Sprite sprite;
        public Texture2D texture;

        public Asset(string url, AssetType type = AssetType.Sprite, AssetPath path = AssetPath.Resources, bool cached = false)
        {
            this.url = url;
            this.type = type;
            this.path = path;
            this.cached = cached;
        }
    }

    #endregion

    #region Instance

    private static ResManager _instance;

    public static ResManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ResManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ResManager>();
            }
            return _instance;
        }
    }

    #endregion

    private Dictionary<string, Asset> _dicAsset = new Dictionary<string, Asset>();

    private static string GetKey(Asset asset)
    {
        return string.Format("{0}|{1}|{2}", asset.path, asset.type, asset.url);
    }

    /// <summary>
    /// Loads in the background and calls back on a later frame, as a file or web request does: a url
    /// already loaded gives back the same Asset object; nothing found calls onFail.
    /// </summary>
    public void LoadAsset(Asset asset, System.Action<Asset> onSuccess, System.Action<Asset> onFail = null)
    {
        StartCoroutine(DoLoadAsset(asset, onSuccess, onFail));
    }

    private IEnumerator DoLoadAsset(Asset asset, System.Action<Asset> onSuccess, System.Action<Asset> onFail)
    {
        yield return null;

        Asset loaded;
        if (_dicAsset.TryGetValue(GetKey(asset), out loaded))
        {
            if (null != onSuccess)
            {
                onSuccess(loaded);
            }
            yield break;
        }

        if (asset.path == AssetPath.Resources)
        {
            LoadFromResources(asset);
        }
        else
        {
            LoadFromFolder(asset);
        }

        if (null == asset.sprite && null == asset.texture)
        {
            if (null != onFail)
            {
                onFail(asset);
            }
            yield break;
        }

        _dicAsset[GetKey(asset)] = asset;
        if (null != onSuccess)
        {
            onSuccess(asset);
        }
    }

    private void LoadFromResources(Asset asset)
    {
        // Resources paths carry no extension.
        string resPath = Path.ChangeExtension(asset.url, null);
        if (asset.type == AssetType.Sprite)
        {
            asset.sprite = Resources.Load<Sprite>(resPath);
            asset.texture = null != asset.sprite ? asset.sprite.texture : null;
        }
        else
        {
            asset.texture = Resources.Load<Texture2D>(resPath);
        }
    }

    private void LoadFromFolder(Asset asset)
    {
        string root = asset.path == AssetPath.STREAMINGASSETS ? Application.streamingAssetsPath : Application.persistentDataPath;
        string file = Path.Combine(root, asset.url);
        if (!File.Exists(file))
        {
            return;
        }

        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(file));
        texture.name = asset.url;
        asset.texture = texture;

        if (asset.type == AssetType.Sprite)
        {
            asset.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Forgets an asset that is no longer cached, so the next load reads it again.
    /// </summary>
    public void DisposeAsset(Asset asset)
    {
        Asset loaded;
        if (null == asset || asset.cached || !_dicAsset.TryGetValue(GetKey(asset), out loaded) || loaded != asset)
        {
            return;
        }

        _dicAsset.Remove(GetKey(asset));
    }
}
