/// <summary>
/// Declares ImgShowType with two values, 椭圆 and 矩形, in the global namespace.
/// </summary>
public enum ImgShowType
{
    椭圆,
    矩形,
}
