/*
 * Declares the integer codes the managed layer uses to name video formats, audio sample formats
 * and ancillary atom types. The members carry fixed numbers rather than ordinal ones. Code such as
 * PipelineMovContainer casts VideoFormat and AudioFormat to uint and passes them to native calls,
 * so each number here is what native code receives. Nothing in the file runs, but changing a
 * number changes what every caller passes across that boundary.
 */
using System;


//
// Media Namespace
// 

namespace Obratia.Managed.Media
{
	/// <summary>
	/// Values go to native code unchanged, so members can't be renumbered.
	/// PipelineFramework.Pipeline.PipelineVideoFormat repeats several of these numbers, some under
	/// other names: Raw422YpCrCb10 and YUV10b422 are both 1983000880.
	/// </summary>
	public enum VideoFormat : int 
	{ 
		DNxHD10HQ				=   1684943152,
		DNxHD8HQ         		=   1684945000,
		DNxHD8SQ         		=   1684945011,
		DNxHD8LQ         		=   1684945004,
		DNxHD        			=   1096180846,
		VP6              		=   1448097350,
		SorensonH263     		=   1179407921,
		AVCIntra         		=   1096172361,
		PipelineMPEG2    		=   2020438066,
		MPEG2IFrame      		=   1836069494,
		YUVPlaner420     		=   1498820914,
		YUVPlaner422     		=   1498820918,
		YUV10b422        		=   1983000880,
		YUV422           		=   846624121,
		YUV420           		=   2033463856,
		BGRA444          		=   1111970369,
		RGB444           		=   1918990112,
		XDCAM4221080p30  		=   2019833190,
		XDCAM4221080p25  		=   2019833189,
		XDCAM4221080p24  		=   2019833188,
		XDCAM4221080i50  		=   2019833187,
		XDCAM4221080i60  		=   2019833186,
		XDCAM422720p50   		=   2019833185,
		XDCAM422720p60   		=   2019833145,
		XDCAMEX1080p30   		=   2019849830,
		XDCAMEX1080p25   		=   2019849829,
		XDCAMEX1080p24   		=   2019849828,
		XDCAMEX1080i50   		=   2019849827,
		XDCAMEX1080i60   		=   2019849826,
		XDCAMEX720p50    		=   2019849825,
		XDCAMEX720p60    		=   2019849785,
		XDCAMHD1080p30   		=   2019849784,
		XDCAMHD1080p25   		=   2019849783,
		XDCAMHD1080p24   		=   2019849782,
		XDCAMEX720p25    		=   2019849781,
		XDCAMEX720p24    		=   2019849780,
		XDCAMHD1080i50   		=   2019849779,
		XDCAMHD1080i60   		=   2019849778,
		XDCAMEX720p30    		=   2019849777,
		HDV1080p30       		=   1751414328,
		HDV1080p25       		=   1751414327,
		HDV1080p24       		=   1751414326,
		HDV720p25        		=   1751414324,
		HDV1080i50       		=   1751414323,
		HDV1080i60       		=   1751414322,
		HDV720p30        		=   1751414321,
		ProResProxy				=	1634755439,
		ProResLT				=	1634755443,
		ProResHQ				=	1634755432,
		ProResSQ				=	1634755438,
		WindowsMediaVA			=	1464686145,
		WindowsMediaV3			=	1464686131,
		WindowsMediaV2			=	1464686130,
		WindowsMediaV1			=	1464686129,
		MicrosoftMPEG4S2		=	1295282994,
		MicrosoftMPEG4S			=	1299199059,
		MicrosoftMPEG4V3		=	1299199027,
		MircosoftMPEG4V2		=	1299199026,
		IMX50PAL				=	1836594544,
		IMX40PAL				=	1836594288,
		IMX30PAL				=	1836594032,
		IMX50NTSC				=	1836594542,
		IMX40NTSC				=	1836594286,
		IMX30NTSC				=	1836594030,
		DVCProHD1080p25			=	1685481522,
		DVCProHD1080p30			=	1685481523,
		DVCProHD1080i50			=	1685481525,
		DVCProHD1080i60			=	1685481526,
		DVCProHD720p60			=	1685481584,
		DVCProHD720p50			=	1685481585,
		DVCPro100PAL			=	1685467504,
		DVCPro100NTSC			=	1685467502,
		DVCPro50PAL				=	1685468528,
		DVCPro50NTSC			=   1685468526,
		DVC25ProPAL				=   1685483632,
		DVC25ProNTSC			=   1685483630,
		DVC25PAL				=   1685480304,
		DVS25NTSC				=   1685480224,
		H264					=   1635148593,
		MPEG4					=   1836070006,
		MJPEGB					=   1835692130,
		MJPEGA					=   1835692129,
		MPEG2					=   1836676470,
		MPEG1					=   1836082535,
		/// <summary>
		/// Unknown is 0, which is also default(VideoFormat), so an uninitialized field or a zero
		/// cast from a native result reads as Unknown.
		/// </summary>
		Unknown					=	 0,
	}
	
	/// <summary>
	/// The four integer members of PipelineFramework.Pipeline.PipelineAudioFormat have the same
	/// names and numbers here (Int24Little is 875720297 in both), so a cast between the two enums
	/// keeps those members.
	/// </summary>
	public enum AudioFormat : int { 
		AC3			=  		 	  1633891104,
		DTS			=    		  1685353248,
		DolbyE		=    		  1684824677,
		ADPCM		=    		  1768775988,
		AAC			=    		  1836069985,
		Int32Little	=    		  842231401,
		Int32Big	=    		  1768829746,
		Int24Little	=    		  875720297,
		Int24Big	=    		  1768829492,
		Int16Little	=    		  1936684916,
		Int16Big	=    		  1953984371,
		Double		=    		  1718367796,
		Unknown		=			   0,
		Float		=			  1718367026,
		Int8		=			  1768846392,
		/// <summary>
		/// UInt8 has the same number as VideoFormat.RGB444 (1918990112). The enums are separate
		/// types, so the overlap matters only where a value is handled as a bare integer.
		/// </summary>
		UInt8		=			  1918990112,
	}

	/// <summary>
	/// AtomType has no zero member, so default(AtomType) is 0 and matches no name.
	/// </summary>
	public enum AtomType : int {
		Sony	= 1936682617,
		Vanc	= 1986096739,
		Xds 	= 2019848992,
		CCst	= 1667462004,
		CC  	= 1667440672,
		Vitc	= 1986622563,
		Vbi 	= 1986160928,
		Time	= 1953066341,
	}
}
