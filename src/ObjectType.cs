/// <summary>
/// Kinds of shootable piece; also the type that a proximity bonus carries.
/// </summary>
public enum ObjectType
{
    Chair,
    Table,
    Lamp
}
