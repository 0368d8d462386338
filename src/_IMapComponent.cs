using UnityEngine;

/// <summary>
/// Type tells which kind of map component an implementer is.
/// </summary>
public interface _IMapComponent
{
    _MapComponentType Type { get; }
}

public enum _MapComponentType
{
    Map,
    Fraise,
    Food,
    Recover,
    Position,
    Rotation,
    Scale,
}
