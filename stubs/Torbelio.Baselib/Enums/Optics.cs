// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
namespace Torbelio.Baselib.Enums.Optics;

/// <summary>
/// 采集用途
/// </summary>
public enum CapturePurpose
{
    Preview
}

/// <summary>
/// 相机操作
/// </summary>
public enum CameraOperation
{
    StartGrabbing,
    StopGrabbing
}

/// <summary>
/// 像素格式：每像素四字节，按字节序命名
/// </summary>
public enum PixelType
{
    Bgra32,
    Rgba32
}
