// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Torbelio.Baselib.Enums.Optics;

namespace Torbelio.Baselib.Utils.Images;

public static class BitmapExtensions
{
    /// <summary>
    /// 复制位图自身的像素（每行紧密排列，每像素四字节）并给出其格式与宽高
    /// </summary>
    public static byte[] GetBitmapData(this Bitmap bitmap, out PixelType pixelType, out int width, out int height)
    {
        width = bitmap.PixelSize.Width;
        height = bitmap.PixelSize.Height;
        pixelType = bitmap.Format == PixelFormat.Rgba8888 ? PixelType.Rgba32 : PixelType.Bgra32;
        var stride = width * 4;
        var bytes = new byte[stride * height];
        var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            bitmap.CopyPixels(new PixelRect(bitmap.PixelSize), handle.AddrOfPinnedObject(), bytes.Length, stride);
        }
        finally
        {
            handle.Free();
        }
        return bytes;
    }
}
