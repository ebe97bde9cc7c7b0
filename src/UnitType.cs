/// <summary>
/// Kind of a unit in UnitArgs; no kinds are defined yet.
/// </summary>
public enum UnitType { }
