using UnityEngine;

/// <summary>
/// Map objects that may act on their own; is_Action reports whether the map changed.
/// </summary>
public interface Dynamic_env{
    //true 表示改变地图 ，false表示地图未改变
    bool is_Action();
    bool action();
    void init();
}
