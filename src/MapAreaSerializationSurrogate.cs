/*
 * Serialization surrogate that stores a MapArea as only its GameObject's name. On reading, it
 * loads the prefab of that name from the Resources folder MapAreas and returns that prefab's
 * MapArea component instead of rebuilding the object.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

public class MapAreaSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
    {
        MapArea mapArea = (MapArea)obj;
        string prefabName = mapArea.gameObject.name;

        info.AddValue("prefabName", prefabName);
    }

    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        string prefabName = (string)info.GetValue("prefabName", typeof(string));
        return Resources.Load<GameObject>("MapAreas/" + prefabName).GetComponent<MapArea>();
    }
}
