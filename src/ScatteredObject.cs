using System;

/// <summary>
/// An entry of a ScatterRoot's list of scattered objects; the list is emptied on load.
/// </summary>
[Serializable]
public class ScatteredObject
{
}
