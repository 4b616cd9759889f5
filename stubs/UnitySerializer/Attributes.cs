// Stand-in for the Unity Serializer attributes DoNotSerialize and SerializeAll: a field that LevelSerializer skips,
// a class whose non-public fields LevelSerializer saves too.
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DoNotSerialize : Attribute
{
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class SerializeAll : Attribute
{
}
