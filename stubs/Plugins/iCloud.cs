// Stand-in for Stan's iOS Native iCloud key-value store (iCloudManager, iCloudData, ISN_Singleton, ISN_Result),
// a cloud service not reached from this machine: each key's bytes are a file under
// Application.persistentDataPath/iCloud; init and reads answer on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using StandInPlugins;
using UnityEngine;
using UnityEngine.StandIn;

public class ISN_Result
{
    public ISN_Result(bool succeeded) => IsSucceeded = succeeded;

    public bool IsSucceeded { get; }
}

/// <summary>The one instance of T, on a hidden object that survives scene loads.</summary>
public class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}

public class iCloudData
{
    public iCloudData(byte[] bytesValue) => this.bytesValue = bytesValue;

    public byte[] bytesValue { get; }
    public bool IsEmpty => bytesValue == null || bytesValue.Length == 0;
}

public class iCloudManager : ISN_Singleton<iCloudManager>
{
    public static event Action<ISN_Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;
    public static event Action<List<iCloudData>> OnStoreDidChangeExternally;

    static iCloudManager() => Runtime.onReset += () =>
    {
        OnCloudInitAction = null;
        OnCloudDataReceivedAction = null;
        OnStoreDidChangeExternally = null;
    };

    static string PathOf(string key) => Path.Combine(Application.persistentDataPath, "iCloud", key);

    public void init() => Later.Run(0, () => OnCloudInitAction?.Invoke(new ISN_Result(true)));

    public void setData(string key, byte[] val)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(key)));
        File.WriteAllBytes(PathOf(key), val);
    }

    public void requestDataForKey(string key) => Later.Run(0, () =>
    {
        var path = PathOf(key);
        OnCloudDataReceivedAction?.Invoke(new iCloudData(File.Exists(path) ? File.ReadAllBytes(path) : null));
    });
}
