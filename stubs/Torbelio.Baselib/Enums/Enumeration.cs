// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
namespace Torbelio.Baselib.Enums.Core;

/// <summary>
/// Shared base of the code-and-description types: two values of one type with the same Code are equal.
/// </summary>
public abstract class Enumeration(string code, string desc)
{
    /// <summary>
    /// 编码
    /// </summary>
    public string Code { get; } = code;

    /// <summary>
    /// 描述
    /// </summary>
    public string Desc { get; } = desc;

    public override bool Equals(object? obj) => obj is Enumeration other && other.GetType() == GetType() && other.Code == Code;

    public override int GetHashCode() => Code.GetHashCode();

    public override string ToString() => Desc;

    public static bool operator ==(Enumeration? left, Enumeration? right) => left?.Equals(right) ?? right is null;

    public static bool operator !=(Enumeration? left, Enumeration? right) => !(left == right);
}
