/*
 * Grabs frames from simulated cameras and checks two things. First, ImageHelper must turn every
 * mode-0 colour code and debayer method of each camera into a bitmap that shows the simulated
 * scene. Second, the UniApi feature controls must write values and states through to the camera.
 * SimulatedCameras opens a camera by model and grabs single frames, WithCyMgCamera swaps the
 * camera list through UNIAPI_CAMERAS, and AssertShowsScene compares the pixels with the scene
 * formula by correlation. Both camera test classes share one collection whose definition disables
 * parallel runs, because they share the cameras and that variable.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AlliedVisionTech.UniControlNet;
using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniTransformNet;
using MiviRio;
using Xunit;

/// <summary>Opens the simulated cameras of the SDK stand-in and takes single frames.</summary>
internal static class SimulatedCameras
{
    public const string Mono = "SIM-F145B";
    public const string Color = "SIM-G125C";

    public static UniCamera Open(string model)
    {
        // First throws if no listed camera has the model.
        UniCamera camera = UniControl.GetCameras().First(c => c.ModelName == model);
        camera.Open();
        return camera;
    }

    /// <summary>Takes one frame of Format-7 mode 0 at the given size (0: the sensor size).</summary>
    public static byte[] Grab(UniCamera camera, enUniColorCode colorCode, UniTransportFormatInfo info,
        ref uint width, ref uint height, out uint frameNumber)
    {
        uint mode = 0;
        width = width == 0 ? camera.MaxImageWidth : width;
        height = height == 0 ? camera.MaxImageHeight : height;
        // Mode, colour code, width and height are passed by ref, so the buffer below is sized from
        // whatever values the call leaves in them.
        camera.PrepareFreeGrab(ref mode, ref colorCode, ref width, ref height);
        // The buffer holds pixels times bits per pixel over 8 bytes: 320 x 240 at 12 bits gives
        // 115200 bytes.
        byte[] frame = new byte[width * height * UniTransform.GetBitsPerPixel(colorCode) / 8];
        frameNumber = 0;
        camera.MultiShotStart(1);
        // Fills the buffer and the transport info with one frame and returns its frame number,
        // which the scene check needs because the scene shifts from frame to frame; 2000 is the
        // wait limit passed to the call.
        camera.GetNativeImageEx(frame, info, ref frameNumber, 2000);
        camera.MultiShotStop();
        return frame;
    }
}

/// <summary>
/// DisableParallelization stops this collection from running at the same time as any other test
/// collection.
/// </summary>
[CollectionDefinition("Simulated cameras", DisableParallelization = true)]
public class SimulatedCamerasCollection
{
}

[Collection("Simulated cameras")]
public class MiviRioTests
{
    [Fact]
    public void ImageHelper_ConvertsEveryLayoutOfTheSimulatedCameras()
    {
        foreach (string model in new[] { SimulatedCameras.Mono, SimulatedCameras.Color })
        {
            UniCamera camera = SimulatedCameras.Open(model);
            try
            {
                AssertConvertsEveryLayout(camera);
            }
            finally
            {
                camera.Close();
            }
        }
        WithCyMgCamera(AssertConvertsEveryLayout);
    }

    private static void AssertConvertsEveryLayout(UniCamera camera)
    {
        // As in the image window: CyMg cameras deliver their two fields one after the other.
        bool isInterlaced = camera.HasFeature(enUniFeature.enUCC_FEAT_CYVideoStampRT);
        // Only mode-0 entries are tried, one grab per colour code, each at 320x240.
        foreach (enUniColorCode colorCode in camera.FreeModes.Where(m => m.Mode == 0).Select(m => m.ColorCode))
        {
            UniTransportFormatInfo info = new UniTransportFormatInfo();
            uint width = 320, height = 240, frameNumber;
            byte[] frame = SimulatedCameras.Grab(camera, colorCode, info, ref width, ref height, out frameNumber);
            // A colour code counts as raw Bayer when it gives colour with a 3x3 debayer but not
            // without one. Such codes are checked with every debayer method except the first enum
            // member, and all other codes only with E_DBM_NONE.
            bool raw = ImageHelper.IsColor(colorCode, DebayerMethod.E_DBM_3X3) && !ImageHelper.IsColor(colorCode, DebayerMethod.E_DBM_NONE);
            DebayerMethod[] methods = raw ? Enum.GetValues(typeof(DebayerMethod)).Cast<DebayerMethod>().Skip(1).ToArray()
                : new[] { DebayerMethod.E_DBM_NONE };
            foreach (DebayerMethod method in methods)
            {
                using (Bitmap bitmap = ImageHelper.CreateBitmap(colorCode, (int)width, (int)height, method))
                {
                    // The Bayer pattern comes from the transport info that the grab filled in.
                    ImageHelper.ConvertToBitmap(bitmap, frame, info, method, info.BayerPattern, isInterlaced);
                    Assert.Equal(ImageHelper.GetPixelFormat(colorCode, method), bitmap.PixelFormat);
                    // The AOI and the sensor width place each bitmap pixel on the sensor, where
                    // the scene is defined; the layout string names the failing case.
                    AssertShowsScene(bitmap, camera.Aoi, camera.MaxImageWidth, frameNumber, camera.ModelName + " " + colorCode + " " + method);
                }
            }
        }
    }

    /// <summary>Runs the action with an opened CyMg camera, the only one in the camera list meanwhile.</summary>
    private static void WithCyMgCamera(Action<UniCamera> action)
    {
        // A temporary list with a single CyMg camera replaces the camera list while the action
        // runs; the previous variable value is restored and the file deleted even if the action
        // throws.
        string list = Path.GetTempFileName();
        File.WriteAllText(list, "<UniApiCameras><Camera Serial=\"0x0300C1A5\" Model=\"SIM-F033C\" Interface=\"1394\" "
            + "Width=\"656\" Height=\"492\" Depth=\"8\" Color=\"CYGM\" FrameRate=\"30\" /></UniApiCameras>");
        string previous = Environment.GetEnvironmentVariable("UNIAPI_CAMERAS");
        Environment.SetEnvironmentVariable("UNIAPI_CAMERAS", list);
        // Release is called after each change of the variable, so the next GetCameras call works
        // from the list then in effect.
        UniControl.Release();
        try
        {
            UniCamera camera = SimulatedCameras.Open("SIM-F033C");
            try
            {
                action(camera);
            }
            finally
            {
                camera.Close();
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNIAPI_CAMERAS", previous);
            UniControl.Release();
            File.Delete(list);
        }
    }

    [Fact]
    public void ExposureControls_ChangeTheCameraFeatureValueAndState()
    {
        UniCamera camera = SimulatedCameras.Open(SimulatedCameras.Mono);
        try
        {
            using (UniApiFeatureControl gain = new UniApiFeatureControl())
            using (UniApiExtendedShutterControl shutter = new UniApiExtendedShutterControl())
            {
                // AutoUpdateMode is set before AttachCamera, and the reads below expect each State
                // or Value assignment to reach the camera at once.
                gain.Feature = enUniFeature.tiGain;
                gain.AutoUpdateMode = true;
                gain.AttachCamera(camera);
                shutter.AutoUpdateMode = true;
                shutter.AttachCamera(camera);

                gain.State = enUniFeatureState.UF_FTR_STATE_AUTO;
                shutter.State = enUniFeatureState.UF_FTR_STATE_AUTO;
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.tiGain));
                // The shutter control's state is read back through the shutter mode feature, and
                // its value through the shutter feature.
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE));

                gain.State = enUniFeatureState.UF_FTR_STATE_ON;
                gain.Value = 6;
                shutter.State = enUniFeatureState.UF_FTR_STATE_ON;
                shutter.Value = 2500;
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.tiGain));
                Assert.Equal(6u, camera.GetFeatureValue(enUniFeature.tiGain));
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.eUNI_ID_SHUTTER_MODE));
                Assert.Equal(2500u, camera.GetFeatureValue(enUniFeature.eUNI_ID_SHUTTER));

                gain.Value = 0;
                shutter.Value = 10000;
            }
        }
        finally
        {
            camera.Close();
        }
    }

    [Fact]
    public void ColorControls_ChangeTheCameraFeatureValueAndState()
    {
        UniCamera camera = SimulatedCameras.Open(SimulatedCameras.Color);
        try
        {
            using (UniApiWhiteBalanceControl whiteBalance = new UniApiWhiteBalanceControl())
            using (UniApiHSControl hueSaturation = new UniApiHSControl())
            using (UniApiCCMControl colorMatrix = new UniApiCCMControl())
            {
                whiteBalance.AutoUpdateMode = true;
                whiteBalance.AttachCamera(camera);
                hueSaturation.AttachCamera(camera);
                colorMatrix.AttachCamera(camera);

                whiteBalance.State = enUniFeatureState.UF_FTR_STATE_ON;
                // Only the white balance control gets AutoUpdateMode; the hue/saturation and
                // matrix controls are expected to write through without it.
                whiteBalance.UbValue = 300;
                whiteBalance.VrValue = 200;
                hueSaturation.IsOn = true;
                hueSaturation.HueValue = 10f;
                hueSaturation.SaturationValue = 150;
                colorMatrix.IsOn = true;
                // The indexer sets the matrix coefficient at row 0, column 1, which is read back
                // through ColorCorrectionMatrix.GetCoefficient.
                colorMatrix[0, 1] = 250;

                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB));
                Assert.Equal(300u, camera.GetFeatureValue(enUniFeature.WhiteBalanceUB));
                Assert.Equal(200u, camera.GetFeatureValue(enUniFeature.WhiteBalanceVR));
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_HUE));
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_SATURATION));
                Assert.Equal(10f, camera.HueValue);
                Assert.Equal(150u, camera.GetFeatureValue(enUniFeature.UF_FEATURE_COLOR_SATURATION));
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_CORRECTION));
                Assert.Equal(250, camera.ColorCorrectionMatrix.GetCoefficient(0, 1));

                whiteBalance.State = enUniFeatureState.UF_FTR_STATE_OFF;
                hueSaturation.IsOn = false;
                colorMatrix[0, 1] = 0;
                colorMatrix.IsOn = false;
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.WhiteBalanceUB));
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_HUE));
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.UF_FEATURE_COLOR_CORRECTION));
            }
        }
        finally
        {
            camera.Close();
        }
    }

    [Fact]
    public void CyMgWhiteBalanceControl_ChangesTheCameraFeatureValuesAndState()
    {
        WithCyMgCamera(camera =>
        {
            using (UniApiWhiteBalanceControlCyMg whiteBalance = new UniApiWhiteBalanceControlCyMg())
            {
                whiteBalance.AutoUpdateMode = true;
                whiteBalance.AttachCamera(camera);
                // Attached to a camera with CyMg white balance features, the control is expected
                // to enable itself.
                Assert.True(whiteBalance.Enabled);

                whiteBalance.State = enUniFeatureState.UF_FTR_STATE_AUTO;
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_AUTO, camera.GetFeatureStatus(enUniFeature.WhiteBalanceGr));
                whiteBalance.State = enUniFeatureState.UF_FTR_STATE_ON;
                whiteBalance.GrValue = 300;
                whiteBalance.MgValue = 310;
                whiteBalance.CyValue = 320;
                whiteBalance.YeValue = 330;
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_ON, camera.GetFeatureStatus(enUniFeature.WhiteBalanceGr));
                // Select passes each feature to GetFeatureValue in the order Gr, Mg, Cy, Ye,
                // matching the four values set above.
                Assert.Equal(new uint[] { 300, 310, 320, 330 }, new[] { enUniFeature.WhiteBalanceGr, enUniFeature.WhiteBalanceMg,
                    enUniFeature.WhiteBalanceCy, enUniFeature.WhiteBalanceYe }.Select(camera.GetFeatureValue));
                whiteBalance.State = enUniFeatureState.UF_FTR_STATE_OFF;
                Assert.Equal(enUniFeatureState.UF_FTR_STATE_OFF, camera.GetFeatureStatus(enUniFeature.WhiteBalanceGr));
            }
        });
    }

    /// <summary>
    /// The simulated scene is a diagonal ramp of levels k = (x + y + 3n) mod 256 at sensor pixel
    /// (x, y) of frame n, with k inverted in a bar 1/16 of the sensor wide at x = 8n mod sensor width. Every channel must
    /// follow k, away from the ramp's wrap and the bar's edges, and the scene is greenish: G over
    /// R over B.
    /// </summary>
    private static void AssertShowsScene(Bitmap bitmap, AOI aoi, uint sensorWidth, uint frameNumber, string layout)
    {
        int width = bitmap.Width, height = bitmap.Height;
        // Indexed 8-bit bitmaps hold one byte per pixel; every other format is read as 24-bit,
        // with three bytes in B, G, R order.
        int bytesPerPixel = bitmap.PixelFormat == PixelFormat.Format8bppIndexed ? 1 : 3;
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
        byte[] pixels = new byte[data.Stride * height];
        // The whole locked buffer, row padding included, is copied, so rows are addressed through
        // Stride rather than through width times bytes per pixel.
        Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
        bitmap.UnlockBits(data);

        // Example: a 640-pixel sensor at frame 100 gives barX = 800 mod 640 = 160 and barWidth =
        // 40. Sensor pixel (200, 0) then has k = (200 + 300) & 255 = 244, which lies inside the
        // bar and becomes 255 - 244 = 11.
        int barWidth = Math.Max(8, (int)sensorWidth / 16), barX = (int)(frameNumber * 8 % sensorWidth);
        double n = 0, sumK = 0, sumKK = 0;
        double[] sum = new double[3], sumVV = new double[3], sumKV = new double[3];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Bitmap coordinates are offset by the AOI to reach sensor coordinates, and & 255
                // is the scene's mod 256.
                int sx = (int)aoi.Left + x;
                int k = (int)((sx + aoi.Top + y + frameNumber * 3) & 255);
                if (sx >= barX && sx < barX + barWidth)
                    k = 255 - k;
                // Levels within 8 of the wrap and pixels within 3 of either bar edge are left out,
                // because neighbouring levels differ sharply there.
                if (k < 8 || k > 247 || Math.Abs(sx - barX) < 3 || Math.Abs(sx - barX - barWidth) < 3)
                    continue;
                n++;
                sumK += k;
                sumKK += k * k;
                for (int c = 0; c < bytesPerPixel; c++)
                {
                    double v = pixels[y * data.Stride + x * bytesPerPixel + c];
                    sum[c] += v;
                    sumVV[c] += v * v;
                    sumKV[c] += k * v;
                }
            }
        }
        for (int c = 0; c < bytesPerPixel; c++)
        {
            // Pearson correlation of k with the channel: (n·Σkv − Σk·Σv) / √((n·Σk² − (Σk)²)(n·Σv²
            // − (Σv)²)). It ignores gain and offset, so any channel that rises linearly with k
            // passes, whatever its brightness.
            double correlation = (n * sumKV[c] - sumK * sum[c]) / Math.Sqrt((n * sumKK - sumK * sumK) * (n * sumVV[c] - sum[c] * sum[c]));
            Assert.True(correlation > 0.98, layout + ": channel " + c + " correlation " + correlation);
        }
        if (bytesPerPixel == 3)
            Assert.True(sum[1] > sum[2] && sum[2] > sum[0], layout + ": B, G, R means " + string.Join(", ", sum));
    }
}
