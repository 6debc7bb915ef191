using UnityEngine;

//数值变化回调
public delegate void ChangeValueDelegate(float Number);

//通知回调（引用类型参数）
public delegate void NotifyDelegate_Ref<T>(T argus) where T : class;

//通知回调（值类型参数）
public delegate void NotifyDelegate_Val<T>(T argus) where T : struct;

//资源加载完成回调
public delegate void ResourceLoadedDelegate(string strFileID, string strResourceName, Object go);

//Reply of a server message; true lets the message queue go on
public delegate bool delegateOnResponse(Message message);
