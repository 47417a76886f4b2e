// Stand-in for the camera SDK: the enums the code uses, one name per meaning.
using System;

namespace AlliedVisionTech.UniFoundationNet
{
    /// <summary>Camera features.</summary>
    public enum enUniFeature
    {
        tiBrightness,
        tiGain,
        tiTargetGreyLevel,
        eUNI_ID_SHUTTER,
        eUNI_ID_SHUTTER_MODE,
        eUF_SHARPNESS,
        WhiteBalanceUB,
        WhiteBalanceVR,
        WhiteBalanceGr,
        WhiteBalanceMg,
        WhiteBalanceCy,
        WhiteBalanceYe,
        UF_FEATURE_COLOR_HUE,
        UF_FEATURE_COLOR_SATURATION,
        UF_FEATURE_COLOR_CORRECTION,
        GAMMA,
        LUT,
        FID_AutoFunctionAOIOffsetX,
        FID_AutoFunctionAOIOffsetY,
        FID_AutoFunctionAOIWidth,
        FID_AutoFunctionAOIHeight,
        FID_AutoFunctionAOIHOffsetInc,
        FID_AutoFunctionAOIVOffsetInc,
        FID_AutoFunctionShutterLowerLimit,
        FID_AutoFunctionShutterUpperLimit,
        eFEATURE_RESET,
        GevSCPSPacketSize,
        enUCC_FEAT_UserProfile,
        enUCC_FEAT_CYVideoStampRT,
        FORMAT7_FLAGS_PROCESSING,
        UNI_FEATURE_TRIGGERDELAY,
        UNI_FEATURE_FRAMERATE,
    }

    /// <summary>Feature states. Off is 0, the default.</summary>
    public enum enUniFeatureState
    {
        UF_FTR_STATE_OFF = 0,
        UF_FTR_STATE_ON = 1,
        UF_FTR_STATE_AUTO = 2,
        UF_FTR_STATE_ONCE = 3,
        FST_Activate = 4,
        FST_DisplayInImg = 5,
        eEXECUTE = 6,
        enLoadLUT = 7,
        enSaveLUT = 8,
        enFeatureState_Available = 9,
        enFeatureState_ReadOnly = 10,
    }

    /// <summary>Transport colour codes. 0xFF is left free as the "none" marker.</summary>
    public enum enUniColorCode
    {
        ColorCode_MONO8 = 0,
        ColorCode_YUV411 = 1,
        ColorCode_YUV422 = 2,
        ColorCode_YUV444 = 3,
        ColorCode_RGB8 = 4,
        ColorCode_MONO16 = 5,
        ColorCode_RGB16 = 6,
        ColorCode_SRGB16 = 8,
        ColorCode_RAW8 = 9,
        ColorCode_RAW16 = 10,
        ColorCode_MONO12 = 128,
        ColorCode_MONO12_PACKED = 129,
        ColorCode_RGB10 = 130,
        ColorCode_RGB12 = 131,
        ColorCode_RGB12_PLANAR = 132,
        ColorCode_RGB12_PLANAR_PACKED = 133,
        ColorCode_BGR8 = 134,
        ColorCode_BGR16 = 135,
        ColorCode_RAW12 = 136,
        ColorCode_RAW12_PACKED = 137,
        ColorCode_BAYER8 = 138,
        ColorCode_RGBA32 = 139,
    }

    /// <summary>Sensor pattern: -1 auto, 0..3 RGGB, GBRG, GRBG, BGGR, then the CyMg patterns.</summary>
    public enum enUniBayerPattern : int
    {
        BAYER_PATTERN_CYGM = 4,
        BAYER_PATTERN_GMCY = 5,
        BAYER_PATTERN_CYMG = 6,
        BAYER_PATTERN_MGCY = 7,
    }

    public enum enUniInterfaceType
    {
        IFC_1394 = 1,
        IFC_GIGE = 2,
        PI_U3V = 3,
    }

    public enum enUniDCamFormat
    {
        DcamFormat_7 = 7,
    }

    /// <summary>Video mode number (0..7).</summary>
    public enum enUniDCamMode
    {
    }

    /// <summary>1394 rates are 0..3 (S100..S800); the named values are other interfaces.</summary>
    public enum enUniDataBitRate
    {
        S100 = 0,
        S200 = 1,
        S400 = 2,
        S800 = 3,
        PI_FB_2G4 = 0x64,
        PI_U3V_2G5 = 0x65,
    }

    public enum enUniFrameRate
    {
        UNI_FRATE_1_875 = 0,
        UNI_FRATE_3_75 = 1,
        UNI_FRATE_7_5 = 2,
        UNI_FRATE_15 = 3,
        UNI_FRATE_30 = 4,
        UNI_FRATE_60 = 5,
        UNI_FRATE_120 = 6,
        UNI_FRATE_240 = 7,
    }

    public enum enUniCameraInfo
    {
        CAMERA_INFO_MODEL_NAME,
        CAMERA_INFO_INTERFACE_TYPE,
        enCamInfo_FactoryProgrammedSerialNumber,
        UCAM_INFO_BAYER_COLOR,
    }

    public enum enUniSaveSettingsMode
    {
        /// <summary>Exactly this camera: the serial is written and checked.</summary>
        UniSaveSettingsModeCameraId = 0,
        /// <summary>All cameras of this model.</summary>
        UniSaveSettingsModeCameraTypeId = 1,
        /// <summary>Apply whatever camera the file names.</summary>
        UNI_SAVE_MODE_ALWAYS = 2,
    }

    public enum enUniStopOption
    {
        enGARVIDEX_QUEUED_FRAME_GRAB,
        SO_FLUSH_IMMEDIATE,
    }

    public enum enUniSimpleImageFormat
    {
        SIMG_BGRA,
    }

    /// <summary>Byte order of pixels wider than 8 bits.</summary>
    public enum enUniEndianness
    {
        LittleEndian,
        BigEndian,
    }

    /// <summary>Position of the significant bits in pixels wider than 8 bits.</summary>
    public enum enUniAlignment
    {
        LsbAligned,
        MsbAligned,
    }
}
