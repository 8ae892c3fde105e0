/*
 * Lazily creates one shared MapArrays instance on first Singleton access, and GetMap returns
 * stored map objects by their integer index.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class MapArrays {
    public static MapArrays Singleton {
        get {
            if (singleton == null) singleton = new MapArrays();
            return singleton;
        }
    }
    private static MapArrays singleton;
    private object[] mapId;
    public object GetMap(int _mapId) {
        return this.mapId[_mapId];
    }
}
