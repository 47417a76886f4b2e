/*
 * Builds per-channel histograms for camera frames into a caller-held HistogramData that is reused
 * across frames. CalculateHistogram rebuilds the rows only when the pixel format or debayer method
 * changes. It then runs the frame through GetDebayeredImageData, which may convert RAW8 or RAW12
 * Bayer data to 8-bit BGR through functions bound from UniTransform at type load. Finally it
 * counts either three 256-bin colour rows or one row with 2^BitDepth bins. The static flag
 * m_SwitchOffDebayer tells CalculateHistogram whether GetDebayeredImageData left the frame
 * unprepared.
 */
using System;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;

using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;

using MiviRio;
using System.Windows.Forms;

namespace HistogramControl
{
	public static class HistogramHelper
	{
		#region DLL imports
		/// <summary>
		/// Cdecl signatures of the native conversion exports: destination and source buffers, image
		/// size in pixels and the Bayer pattern as an integer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate uint UIT_Raw8ToBGR(IntPtr pDst, IntPtr pSrc, uint xSize, uint ySize, uint bayerPattern);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate uint UIT_Raw12ToBGR(IntPtr pDst, IntPtr pSrc, uint xSize, uint ySize, uint bayerPattern);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate uint UIT_Raw16ToBGR(IntPtr pDst, IntPtr pSrc, uint xSize, uint ySize, uint bayerPattern);
		#endregion

		/// <summary>
		/// Caller-owned state passed in as additionalData; FormatInfo and DebayerMethod record what
		/// DataRows were built for, so the rows survive from frame to frame until either changes.
		/// </summary>
		public class HistogramData
		{
			public HistogramDataRow[] DataRows;
			public uint MaxYValue;
			public UniTransportFormatInfo FormatInfo;
			public DebayerMethod DebayerMethod;

			public HistogramData()
			{
			}
		}

		#region Member Variables
		/// <summary>
		/// Reset at the start of every CalculateHistogram and set by GetDebayeredImageData; shared
		/// by all callers because it is static.
		/// </summary>
		private static bool m_SwitchOffDebayer = false;

		private static UIT_Raw8ToBGR m_Raw8ToBGR; 
		private static UIT_Raw12ToBGR m_Raw12ToBGR;
		private static UIT_Raw16ToBGR m_Raw16ToBGR;

		private static LibraryHandle pUniTransformDLL;
		#endregion
		
		/// <summary>
		/// Tries the 32-bit library name first, then the 64-bit one, and binds the three exports
		/// once so every later conversion calls the cached delegates.
		/// </summary>
		static HistogramHelper()
		{
			#region Performance
			try
			{

				pUniTransformDLL = new LibraryHandle("UniTransform.dll");
			}
			catch
			{
				try
				{
					pUniTransformDLL = new LibraryHandle("UniTransform64.dll");
				}
				catch
				{
					MessageBox.Show("LoadLibrary UniTransform64.dll Failed");
				}
			}

			IntPtr pRaw8ToBGRFnc = pUniTransformDLL.GetProcAddress("UIT_Raw8ToBGR");
			m_Raw8ToBGR = (UIT_Raw8ToBGR)Marshal.GetDelegateForFunctionPointer(pRaw8ToBGRFnc, typeof(UIT_Raw8ToBGR));

			IntPtr pRaw12ToBGRFnc = pUniTransformDLL.GetProcAddress("UIT_Raw12ToBGR");
			m_Raw12ToBGR = (UIT_Raw12ToBGR)Marshal.GetDelegateForFunctionPointer(pRaw12ToBGRFnc, typeof(UIT_Raw12ToBGR));

			IntPtr pRaw16ToBGRFnc = pUniTransformDLL.GetProcAddress("UIT_Raw16ToBGR");
			m_Raw16ToBGR = (UIT_Raw16ToBGR)Marshal.GetDelegateForFunctionPointer(pRaw16ToBGRFnc, typeof(UIT_Raw16ToBGR));
			#endregion
		}
		
		/// <summary>
		/// Always returns null; the results are left in the HistogramData passed as additionalData,
		/// which must be of that type or the cast throws.
		/// </summary>
		public static object CalculateHistogram(uint width, uint height, UniTransportFormatInfo formatInfo, DebayerMethod debayerMethod, enUniBayerPattern debayerPattern, byte[] imageData, object additionalData)
		{
			HistogramData histogramData = (HistogramData)additionalData;
			
			#region InitializeDataRows
			// Three rows for colour output, one for mono, each created fresh, so statistics from a
			// different format are never mixed in.
			if (!ImageHelper.FormatInfoEqual(histogramData.FormatInfo, formatInfo) || (histogramData.DebayerMethod != debayerMethod))
			{
				histogramData.FormatInfo = formatInfo;
				histogramData.DebayerMethod = debayerMethod;
				if( ImageHelper.IsColor( formatInfo.ColorCode, debayerMethod ) )
				{
					histogramData.DataRows = new HistogramDataRow[3];
				}
				else
				{
					histogramData.DataRows = new HistogramDataRow[1];
				}

				for( int i = 0; i < histogramData.DataRows.Length; i++ )
				{
					histogramData.DataRows[i] = new HistogramDataRow();
				}
			}
			#endregion

			m_SwitchOffDebayer = false;
			byte[] debayeredImageData = GetDebayeredImageData(width, height, formatInfo, debayerMethod, debayerPattern, imageData);

			if( ImageHelper.IsColor( formatInfo.ColorCode, debayerMethod ) )
			{
				// The flag is acted on only here; a mono frame is still counted from the unchanged
				// data.
				if( m_SwitchOffDebayer )
				{
					return null;
				}

				// Only these two colour codes and the raw frames debayered to B, G, R above fill the
				// rows. For other colour codes the rows keep the previous frame's results.
				if (formatInfo.ColorCode == enUniColorCode.ColorCode_RGB8 || 
					formatInfo.ColorCode == enUniColorCode.ColorCode_YUV444 ||
					debayeredImageData != imageData)
				{
					Color[] colorArray = { Color.Blue, Color.Green, Color.Red };
					String[] nameArray = { "Blue", "Green", "Red" };
					for (int i = 0; i < colorArray.Length; i++)
					{
						// Every colour row has 256 bins because both RGB8 bytes and the debayered
						// BGR output are 8 bits per channel.
						histogramData.DataRows[i].ValueCount = 1 << 8;
						histogramData.DataRows[i].PixelCount = width * height;
						histogramData.DataRows[i].Name = nameArray[i];
						histogramData.DataRows[i].LineColor = colorArray[i];

						histogramData.DataRows[i].BeginCalculation();
					}

					// MaxYValue becomes the tallest bin over all three rows, giving them a common
					// vertical scale.
					histogramData.MaxYValue = 0;

					// RGB8 pixels are R, G, B, so its first byte goes to the Red row and its third to Blue.
					CalculateRgb8Histogram(debayeredImageData, formatInfo.ColorCode == enUniColorCode.ColorCode_RGB8 ?
						new HistogramDataRow[] { histogramData.DataRows[2], histogramData.DataRows[1], histogramData.DataRows[0] } : histogramData.DataRows);

					for (int i = 0; i < colorArray.Length; i++)
					{
						histogramData.DataRows[i].EndCalculation();
						if (histogramData.DataRows[i].MaximumValue > histogramData.MaxYValue)
							histogramData.MaxYValue = histogramData.DataRows[i].MaximumValue;
					}
				}
			}
			else
			{
				// For example BitDepth 12 gives 4096 bins; every sample must be below that or
				// IncrementValue throws.
				histogramData.DataRows[0].ValueCount = (uint)(1 << (int)formatInfo.BitDepth);
				histogramData.DataRows[0].PixelCount = width * height;
				histogramData.DataRows[0].Name = "Y";
				histogramData.DataRows[0].LineColor = Color.Black;

				histogramData.DataRows[0].BeginCalculation();

				// 8-bit data is one byte per pixel; any other depth is decoded pixel by pixel
				// through ImageHelper.GetPixelValue.
				if (formatInfo.BitDepth == 8)
				{
					CalculateMono8Histogram(debayeredImageData, histogramData.DataRows[0]);
				}
				else
				{
					CalculateMono16Histogram(debayeredImageData, width, height, formatInfo, histogramData.DataRows[0]);
				}
			
				histogramData.DataRows[0].EndCalculation();

				histogramData.MaxYValue = histogramData.DataRows[0].MaximumValue;
			}

			return null;
		}

		/// <summary>
		/// Returns the buffer to count: a new 8-bit BGR buffer for a debayered raw frame, otherwise
		/// the input array itself, so callers detect conversion by reference inequality.
		/// </summary>
		private static byte[] GetDebayeredImageData(uint width, uint height, UniTransportFormatInfo formatInfo,
			DebayerMethod debayerMethod, enUniBayerPattern debayerPattern, byte[] imageData)
		{
			byte[] debayeredImageData;
			#region HistogrammDebayering
			// Taken with debayering on for any format other than the listed RGB, BGR and YUV
			// codes, except RAW8 or RAW12 that ImageHelper treats as colour; those frames are
			// returned unchanged and flagged.
			if (debayerMethod != DebayerMethod.E_DBM_NONE &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_RGB8 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_RGB10 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_RGB12 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_RGB16 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_SRGB16 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_BGR8 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_YUV411 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_YUV422 &&
				formatInfo.ColorCode != enUniColorCode.ColorCode_YUV444 &&
				(!ImageHelper.IsColor(formatInfo.ColorCode, debayerMethod) ||
				 formatInfo.ColorCode != enUniColorCode.ColorCode_RAW8 &&
				 formatInfo.ColorCode != enUniColorCode.ColorCode_RAW12))
			{
				debayeredImageData = imageData;
				m_SwitchOffDebayer = true;
				return debayeredImageData;
			}
			else if (formatInfo.ColorCode == enUniColorCode.ColorCode_RAW8 && debayerMethod != DebayerMethod.E_DBM_NONE)
			{
				// RAW8 is one byte per pixel, so three times its length is width * height BGR
				// bytes.
				debayeredImageData = new byte[imageData.Length * 3];
				// Both arrays are pinned so the native function sees fixed addresses for the whole
				// call; the handles are freed right after.
				GCHandle srcHandle = GCHandle.Alloc(imageData, GCHandleType.Pinned);
				IntPtr srcPtr = srcHandle.AddrOfPinnedObject();
				GCHandle dstHandle = GCHandle.Alloc(debayeredImageData, GCHandleType.Pinned);
				IntPtr dstPtr = dstHandle.AddrOfPinnedObject();

				m_Raw8ToBGR(dstPtr, srcPtr, width, height, (uint)debayerPattern);

				srcHandle.Free();
				dstHandle.Free();
			}
			else if (formatInfo.ColorCode == enUniColorCode.ColorCode_RAW12 && debayerMethod != DebayerMethod.E_DBM_NONE)
			{
				// RAW12 is packed, 3 bytes per 2 pixels; the output is 8-bit BGR.
				debayeredImageData = new byte[width * height * 3];
				GCHandle srcHandle = GCHandle.Alloc(imageData, GCHandleType.Pinned);
				IntPtr srcPtr = srcHandle.AddrOfPinnedObject();
				GCHandle dstHandle = GCHandle.Alloc(debayeredImageData, GCHandleType.Pinned);
				IntPtr dstPtr = dstHandle.AddrOfPinnedObject();

				m_Raw12ToBGR(dstPtr, srcPtr, width, height, (uint)debayerPattern);

				srcHandle.Free();
				dstHandle.Free();
			}
			else if (formatInfo.ColorCode == enUniColorCode.ColorCode_RAW16 && debayerMethod != DebayerMethod.E_DBM_NONE)
			{
				debayeredImageData = new byte[imageData.Length * 3];
				GCHandle dstHandle = GCHandle.Alloc(debayeredImageData, GCHandleType.Pinned);
				IntPtr dstPtr = dstHandle.AddrOfPinnedObject();
				GCHandle srcHandle = GCHandle.Alloc(imageData, GCHandleType.Pinned);
				IntPtr srcPtr = srcHandle.AddrOfPinnedObject();

				m_Raw16ToBGR(dstPtr, srcPtr, width, height, (uint)debayerPattern);

				dstHandle.Free();
				srcHandle.Free();
			}
			else
			{
				// Formats already in RGB, BGR or YUV form, or any frame with debayering off, pass
				// through untouched.
				debayeredImageData = imageData;
			}
			#endregion
			return debayeredImageData;
		}

		private static void CalculateMono8Histogram(byte[] imageData, HistogramDataRow histogramDataRow)
		{
			// Each byte is one sample, so values run 0 to 255.
			for (int i = 0; i < imageData.Length; i++)
			{
				histogramDataRow.IncrementValue(imageData[i]);
			}
		}

		private static void CalculateMono16Histogram(byte[] imageData, uint imageWidth, uint imageHeight, UniTransportFormatInfo formatInfo, HistogramDataRow histogramDataRow)
		{
			// Walks rows then columns over width * height pixels.
			for (int y = 0; y < imageHeight; y++)
			{
				for (int x = 0; x < imageWidth; x++)
				{
					uint val = ImageHelper.GetPixelValue(imageData, y, x, imageWidth, formatInfo);
					histogramDataRow.IncrementValue(val);
				}
			}
		}

		/// <summary>
		/// Expects tightly packed interleaved 3-byte pixels: byte i is counted into row i % 3, so the
		/// rows must be given in the pixel's byte order. A length that is not a multiple of 3 counts
		/// the leftover bytes into the first two rows.
		/// </summary>
		private static void CalculateRgb8Histogram(byte[] imageData, HistogramDataRow[] histogramDataRows)
		{
			for (int i = 0; i < imageData.Length; i++)
			{
				// E.g. byte 4 goes to row 1 and byte 6 to row 0.
				int colorIndex = i % 3;
				histogramDataRows[colorIndex].IncrementValue(imageData[i]);
			}
		}
		
		private static void InitHistogramData(HistogramDataRow histogramDataRow, int valueCount, int pixelCount, String dataRowName, Color lineColor)
		{
		}
	}
}
