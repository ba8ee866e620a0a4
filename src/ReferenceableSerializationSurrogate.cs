/*
 * Writes any Referenceable as only its integer ID and, on reading, returns the instance WorldData
 * holds for that ID. Saved items and monsters therefore resolve to shared objects, and WorldData
 * must be assigned first.
 */
using System;
using System.Runtime.Serialization;

public class ReferenceableSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
    {
        Referenceable referenceable = (Referenceable)obj;

        info.AddValue("ID", referenceable.ID);
    }

    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        int id = (int)info.GetValue("ID", typeof(int));

        return WorldData.GetReferenceable(id);
    }

    public WorldData WorldData { get; set; }
}
