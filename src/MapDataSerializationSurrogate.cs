/*
 * Stores a MapData as only its scene name and, on reading, returns the MapData that WorldData
 * holds for that name. WorldData must therefore be assigned before deserializing.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

public class MapDataSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
    {
        MapData mapData = (MapData)obj;

        info.AddValue("SceneName", mapData.SceneName);
    }

    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        string sceneName = (string)info.GetValue("SceneName", typeof(string));
        return WorldData.GetMapDataBySceneName(sceneName);
    }

    public WorldData WorldData { get; set; }
}
