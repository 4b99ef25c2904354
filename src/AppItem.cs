using UnityEngine;

/// <summary>
/// Describes one app entry; the fields hold names and URLs as strings.
/// </summary>
public struct AppItem
{

    public string AppName;      //游戏名
    public string Description;  //描述
    public string IconUrl;      //游戏图标
    public string PreviewUrl;   //宣传图URL
    public string StoreUrl;     //商店URL
    public string Package;      //包名
}
