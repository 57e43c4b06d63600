/// <summary>
/// Enum naming two controller modes, static and dynamic.
/// </summary>
public enum ControllerType
{
    STATIC,
    DYNAMIC
}
