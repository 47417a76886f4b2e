using System;
using System.Drawing.Imaging;

using LanteRa.BaseTypes.DeviceDriver;

using Bitmap = System.Drawing.Bitmap;

namespace LanteRa.DeviceDriver.GARVIDEXNcUni
{
	internal partial class GARVIDEXNcUniCam
	{
		// Copy a frame buffer into the host's image array, which the host sized from FrameSizeX,
		// FrameSizeY, GetColorType and GetPixelDataType: rows tightly packed, one plane for
		// monochrome or the planes R, G and B one after the other, each sample 1 byte (UInt08) or
		// 2 bytes (UInt16). The array is filled in place.
		unsafe void Bitmap2Planes(Bitmap bitmap, ref byte[] planes)
		{
			int		nWidth = bitmap.Width;
			int		nHeight = bitmap.Height;
			int		nPlaneCount = (NcCameraDeviceColorTypeInfo.RGB == GetColorType()) ? 3 : 1;
			int		nSampleSize = (NcCameraDevicePixelDataTypeInfo.UInt16 == GetPixelDataType()) ? 2 : 1;
			int		nPlaneSize = nWidth * nHeight * nSampleSize;
			int		nChannels, nChannelSize;

			if (planes.Length < nPlaneSize * nPlaneCount)
			{
				throw new ArgumentException("insufficient array size", "planes");
			}

			// channels per pixel and bytes per channel; colour pixels are stored B, G, R(, A)
			switch (bitmap.PixelFormat)
			{
				case PixelFormat.Format8bppIndexed:
					nChannels = 1;
					nChannelSize = 1;
					break;
				case PixelFormat.Format16bppGrayScale:
					nChannels = 1;
					nChannelSize = 2;
					break;
				case PixelFormat.Format24bppRgb:
					nChannels = 3;
					nChannelSize = 1;
					break;
				case PixelFormat.Format32bppRgb:
				case PixelFormat.Format32bppArgb:
					nChannels = 4;
					nChannelSize = 1;
					break;
				case PixelFormat.Format48bppRgb:
					nChannels = 3;
					nChannelSize = 2;
					break;
				default:
					throw new ArgumentException("unsupported bitmap pixel format", "bitmap");
			} // switch

			System.Drawing.Rectangle			rc = new System.Drawing.Rectangle(0, 0, nWidth, nHeight);
			System.Drawing.Imaging.BitmapData	bmdata = bitmap.LockBits(rc, ImageLockMode.ReadOnly, bitmap.PixelFormat);

			fixed (byte* pPlanes = planes)
			{
				for (int nPlane = 0; nPlane < nPlaneCount; nPlane++)
				{
					// R, G, B come from the channels 2, 1, 0; a single plane takes G, and a grey
					// bitmap gives its one channel to every plane.
					int		nChannel = (1 == nChannels) ? 0 : ((1 == nPlaneCount) ? 1 : 2 - nPlane);
					byte*	pDest = pPlanes + nPlane * nPlaneSize;

					for (int y = 0; y < nHeight; y++)
					{
						byte*	pSrc = (byte*) bmdata.Scan0.ToPointer() + y * bmdata.Stride + nChannel * nChannelSize;

						for (int x = 0; x < nWidth; x++)
						{
							// 16 bit samples are MSB aligned, so 8 bit samples are scaled to the
							// full 16 bit range and back.
							uint	nValue = (2 == nChannelSize) ? *(ushort*) pSrc : (uint) (*pSrc * 257);

							if (2 == nSampleSize)
							{
								*(ushort*) pDest = (ushort) nValue;
							}
							else
							{
								*pDest = (byte) (nValue >> 8);
							}
							pDest += nSampleSize;
							pSrc += nChannels * nChannelSize;
						}
					}
				}
			} // fixed

			bitmap.UnlockBits(bmdata);
		} // Bitmap2Planes
	} // class GARVIDEXNcUniCam
}
