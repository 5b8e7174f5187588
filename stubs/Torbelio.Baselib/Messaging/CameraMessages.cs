// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using Torbelio.Baselib.Enums.Optics;

namespace Torbelio.Baselib.Messaging.Messages.Camera;

/// <summary>
/// 相机参数设置请求
/// </summary>
public record CameraParameterSetMessage(int CameraId, string Name, object Value);

/// <summary>
/// 相机操作请求
/// </summary>
public record CameraOperationMessage(int CameraId, CameraOperation Operation, CapturePurpose Purpose, long ExposureTime);

/// <summary>
/// 抓拍图像，交给保存方；IsRoi 表示兴趣区抓拍
/// </summary>
public class SnapshotMessage(int cameraId, byte[] data, PixelType pixelType, int width, int height, bool isRoi = false)
{
    public int CameraId { get; } = cameraId;
    public byte[] Data { get; } = data;
    public PixelType PixelType { get; } = pixelType;
    public int Width { get; } = width;
    public int Height { get; } = height;
    public bool IsRoi { get; } = isRoi;
}
