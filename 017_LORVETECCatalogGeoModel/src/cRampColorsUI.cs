/*
 * A Windows Forms user control where the user picks a colour ramp from a drop-down, can invert it,
 * and sees it drawn as horizontal stripes. The drop-down is bound to the shared static table
 * ms_oDefaultRampColors. Its first entry stands for a custom ramp built from two clickable colour
 * swatches, and the other entries carry fixed colour lists. Every handler only changes a control's
 * state and invalidates the preview, and pctPicture_Paint rebuilds the colour list from that state
 * on each paint. GetSelectedRampColor repeats the same choice between custom and preset to give
 * the caller a cRampColor, so the two paths must stay in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Printing;
using LORVETEC.Data;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Lets the user choose a preset or custom colour ramp and previews it.
	/// </summary>
	public class cRampColorsUI : System.Windows.Forms.UserControl
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Swatch whose BackColor holds the second colour of the custom ramp; no other field keeps
		/// that colour. InitializeComponent starts it at SystemColors.WindowText. Clicking it opens
		/// a colour dialog. It is shown only while the first drop-down entry is selected, so a
		/// hidden swatch keeps its last colour until the custom entry is chosen again.
		/// </summary>
		private System.Windows.Forms.PictureBox pctEndColor;
		/// <summary>
		/// Swatch whose BackColor holds the first colour of the custom ramp, read directly by both
		/// pctPicture_Paint and GetSelectedRampColor. InitializeComponent starts it at RGB (192,
		/// 255, 192). Clicking it opens a colour dialog seeded with the current value.
		/// </summary>
		private System.Windows.Forms.PictureBox pctIniColor;
		/// <summary>
		/// Caption that lstThSchemas_SelectedIndexChanged shows and hides together with the two
		/// swatches; its text and position come from the resource file.
		/// </summary>
		private System.Windows.Forms.Label lblCaption5;
		/// <summary>
		/// Second caption tied to the swatches: it is visible exactly when they are, that is, only
		/// while the custom entry at index 0 is selected.
		/// </summary>
		private System.Windows.Forms.Label lblCaption4;
		/// <summary>
		/// Preview area. It never stores a picture of the ramp. pctPicture_Paint draws the stripes
		/// straight onto it each time it is invalidated, scaled to its height and width at that
		/// moment, so resizing the control also rescales the stripes on the next paint.
		/// </summary>
		private System.Windows.Forms.PictureBox pctPicture;
		/// <summary>
		/// When checked, the custom ramp is built from the end swatch back to the start swatch, and
		/// a preset is asked for its colours with the inverted flag set. The check state is read at
		/// paint time and in GetSelectedRampColor and is not copied into any field.
		/// </summary>
		private System.Windows.Forms.CheckBox chkInvertColors;
		/// <summary>
		/// Drop-down bound to ms_oDefaultRampColors, so a selected index equals the array position
		/// and SelectedItem is the cRampColor element itself. Index 0 is the custom ramp, and -1
		/// means nothing is selected. DropDownList style stops the user from typing free text, so
		/// the selection always matches an array element or none.
		/// </summary>
		private System.Windows.Forms.ComboBox lstThSchemas;
		/// <summary>
		/// Caption laid out from resources in InitializeComponent; no code in this class changes it
		/// afterwards.
		/// </summary>
		private System.Windows.Forms.Label lblCaption3;

        /// <summary>
        /// Preset table shared by every instance and by every drop-down bound to it. Element 0 (id
        /// -1) is the custom-ramp slot with a two-colour placeholder list; both pctPicture_Paint
        /// and GetSelectedRampColor build that entry's colours from the swatches instead of using
        /// the list. Elements 1 to 43 carry ids 0 to 42 in order, so the array position is always
        /// the id plus one. Each colour is packed by ClassHelper.ToRGB and turned back into a Color
        /// by ClassHelper.RgbToArgb when drawn. The names are looked up once, when the type is
        /// initialized.
        /// </summary>
        internal static cRampColor[] ms_oDefaultRampColors =
        new cRampColor[]
        { 
            new cRampColor(-1, ResourceHelper.GetString("RampColor.RMD"),            new int[]{ClassHelper.ToRGB(255,225,255), ClassHelper.ToRGB(0,0,0)}
                       ),

            new cRampColor(0,  ResourceHelper.GetString("RampColor.KEY0"),            new int[]{ClassHelper.ToRGB(192,101,73), ClassHelper.ToRGB(255,215,0),ClassHelper.ToRGB(189,183,107), ClassHelper.ToRGB(247,181,103),
                                                                                                ClassHelper.ToRGB(206,195,149), ClassHelper.ToRGB(205,155,29),ClassHelper.ToRGB(240,230,140), ClassHelper.ToRGB(167,175,94),
                                                                                                ClassHelper.ToRGB(192,144,88),  ClassHelper.ToRGB(139,69,19), ClassHelper.ToRGB(172,150,0),  ClassHelper.ToRGB(105,139,105),
                                                                                                ClassHelper.ToRGB(139,105,20),  ClassHelper.ToRGB(139,139,0), ClassHelper.ToRGB(255,251,195),ClassHelper.ToRGB(189,176,86),
                                                                                                ClassHelper.ToRGB(220,206,0),   ClassHelper.ToRGB(254,234,198),ClassHelper.ToRGB(255,199,174),ClassHelper.ToRGB(166,182,85),
                                                                                                ClassHelper.ToRGB(219,103,0),   ClassHelper.ToRGB(229,161,0), ClassHelper.ToRGB(247,211,179),ClassHelper.ToRGB(115,131,37),
                                                                                                ClassHelper.ToRGB(177,186,132)}
                       ),

            new cRampColor(1,  ResourceHelper.GetString("RampColor.KEY1"),            new int[]{ClassHelper.ToRGB(210,210,210), ClassHelper.ToRGB(157,192,192),ClassHelper.ToRGB(223,199,170), ClassHelper.ToRGB(161,209,151),
                                                                                                ClassHelper.ToRGB(226,166,166), ClassHelper.ToRGB(203,166,203),ClassHelper.ToRGB(254,164,164), ClassHelper.ToRGB(168,172,209),
                                                                                                ClassHelper.ToRGB(200,216,154), ClassHelper.ToRGB(243,196,216),ClassHelper.ToRGB(233,225,94),  ClassHelper.ToRGB(238,238,238),
                                                                                                ClassHelper.ToRGB(192,171,121), ClassHelper.ToRGB(226,225,127),ClassHelper.ToRGB(180,225,254), ClassHelper.ToRGB(232,221,254),
                                                                                                ClassHelper.ToRGB(225,254,235), ClassHelper.ToRGB(254,247,130),ClassHelper.ToRGB(195,255,195), ClassHelper.ToRGB(206,254,135),
                                                                                                ClassHelper.ToRGB(140,254,179)}
                       ),

            new cRampColor(2,  ResourceHelper.GetString("RampColor.KEY2"),            new int[]{ClassHelper.ToRGB(243,137,139), ClassHelper.ToRGB(123,254,205),ClassHelper.ToRGB(179,176,123), ClassHelper.ToRGB(73,186,133),
                                                                                                ClassHelper.ToRGB(0,219,254),   ClassHelper.ToRGB(132,127,186),ClassHelper.ToRGB(254,168,105), ClassHelper.ToRGB(23,188,196),
                                                                                                ClassHelper.ToRGB(220,104,109), ClassHelper.ToRGB(40,128,60),  ClassHelper.ToRGB(192,155,67),  ClassHelper.ToRGB(116,111,192),
                                                                                                ClassHelper.ToRGB(156,156,156), ClassHelper.ToRGB(237,254,165),ClassHelper.ToRGB(0,224,77),    ClassHelper.ToRGB(134,169,206),
                                                                                                ClassHelper.ToRGB(179,123,157), ClassHelper.ToRGB(159,216,179),ClassHelper.ToRGB(254,182,118), ClassHelper.ToRGB(192,150,113),
                                                                                                ClassHelper.ToRGB(135,207,254), ClassHelper.ToRGB(0,167,199),  ClassHelper.ToRGB(182,166,213), ClassHelper.ToRGB(210,88,220),
                                                                                                ClassHelper.ToRGB(90,115,131)}
                       ),

            new cRampColor(3, ResourceHelper.GetString("RampColor.KEY3"),            new int[]{ClassHelper.ToRGB(239,0,0), ClassHelper.ToRGB(254,245,0), ClassHelper.ToRGB(254,173,0), ClassHelper.ToRGB(0,254,118),
                                                                                                ClassHelper.ToRGB(254,188,135), ClassHelper.ToRGB(254,105,105),ClassHelper.ToRGB(2,194,0),   ClassHelper.ToRGB(0,254,177),
                                                                                                ClassHelper.ToRGB(237,254,165), ClassHelper.ToRGB(175,254,175),ClassHelper.ToRGB(254,160,160),ClassHelper.ToRGB(254,114,0),
                                                                                                ClassHelper.ToRGB(254,191,0),   ClassHelper.ToRGB(255,251,195),ClassHelper.ToRGB(184,134,11)}
                       ),

            new cRampColor(4, ResourceHelper.GetString("RampColor.KEY4"),            new int[]{ClassHelper.ToRGB(248,195,254), ClassHelper.ToRGB(105,254,254),ClassHelper.ToRGB(210,210,254), ClassHelper.ToRGB(105,254,209),
                                                                                                ClassHelper.ToRGB(247,165,254), ClassHelper.ToRGB(165,166,254),ClassHelper.ToRGB(0,234,163),   ClassHelper.ToRGB(0,194,194),
                                                                                                ClassHelper.ToRGB(238,172,206), ClassHelper.ToRGB(175,254,221),ClassHelper.ToRGB(210,254,254),ClassHelper.ToRGB(175,221,254), 
                                                                                                ClassHelper.ToRGB(228,254,180)}
                       ),

            new cRampColor(5, ResourceHelper.GetString("RampColor.KEY5"),            new int[]{ClassHelper.ToRGB(254,114,0), ClassHelper.ToRGB(254,70,70), ClassHelper.ToRGB(254, 231, 105), ClassHelper.ToRGB(254,136,40),
                                                                                                ClassHelper.ToRGB(209,93,0), ClassHelper.ToRGB(209,177,0), ClassHelper.ToRGB(254,245,195), ClassHelper.ToRGB(254,205,165), 
                                                                                                ClassHelper.ToRGB(254,226,75), ClassHelper.ToRGB(199, 0, 0), ClassHelper.ToRGB(186, 165, 99), ClassHelper.ToRGB(241, 254, 0), 
                                                                                                ClassHelper.ToRGB(254, 210, 105), ClassHelper.ToRGB(139, 69, 19), ClassHelper.ToRGB(139, 105, 20)}
                       ),

            new cRampColor(6, ResourceHelper.GetString("RampColor.KEY6"),            new int[]{ClassHelper.ToRGB(254, 120, 0), ClassHelper.ToRGB(229, 0, 0), ClassHelper.ToRGB(238, 201, 0), ClassHelper.ToRGB(174, 82, 0),
                                                                                                ClassHelper.ToRGB(219, 103, 0), ClassHelper.ToRGB(254, 0, 0), ClassHelper.ToRGB(229, 161, 0), ClassHelper.ToRGB(229, 124, 31), 
                                                                                                ClassHelper.ToRGB(192, 150, 113), ClassHelper.ToRGB(87, 52, 20), ClassHelper.ToRGB(254, 244, 80), ClassHelper.ToRGB(179, 126, 80), 
                                                                                                ClassHelper.ToRGB(111, 40, 40)}
                       ),

            new cRampColor(7, ResourceHelper.GetString("RampColor.KEY7"),            new int[]{ClassHelper.ToRGB(151,254,0), ClassHelper.ToRGB(115,131,37),  ClassHelper.ToRGB(2,220,0),  ClassHelper.ToRGB(125,186,90),
                                                                                                ClassHelper.ToRGB(55,169,94),  ClassHelper.ToRGB(61,169,0),    ClassHelper.ToRGB(0,255,0),    ClassHelper.ToRGB(227,254,95),
                                                                                                ClassHelper.ToRGB(97,254,96),  ClassHelper.ToRGB(0,224,156),   ClassHelper.ToRGB(178,214,0),  ClassHelper.ToRGB(142,254,79),
                                                                                                ClassHelper.ToRGB(74,89,0),    ClassHelper.ToRGB(211,254,0),   ClassHelper.ToRGB(80,254,140), ClassHelper.ToRGB(166,182,85),
                                                                                                ClassHelper.ToRGB(195,255,195),ClassHelper.ToRGB(72,118,46),   ClassHelper.ToRGB(1,100,0),    ClassHelper.ToRGB(127,135,85),
                                                                                                ClassHelper.ToRGB(144,135,0),  ClassHelper.ToRGB(223,210,0),   ClassHelper.ToRGB(177,186,132)}
                       ),

            new cRampColor(8, ResourceHelper.GetString("RampColor.KEY8"),            new int[]{ClassHelper.ToRGB(0,254,237), ClassHelper.ToRGB(0,71,84),    ClassHelper.ToRGB(0,167,199), ClassHelper.ToRGB(0,153,254),
                                                                                                ClassHelper.ToRGB(135,207,254), ClassHelper.ToRGB(0,66,135),   ClassHelper.ToRGB(0,100,165), ClassHelper.ToRGB(175,254,230),
                                                                                                ClassHelper.ToRGB(0,64,254),    ClassHelper.ToRGB(0,126,209),  ClassHelper.ToRGB(0,138,129), ClassHelper.ToRGB(78,145,216),
                                                                                                ClassHelper.ToRGB(0,213,254),   ClassHelper.ToRGB(225,254,235),ClassHelper.ToRGB(0,124,254), ClassHelper.ToRGB(83,155,133),
                                                                                                ClassHelper.ToRGB(134,169,206), ClassHelper.ToRGB(159,216,179),ClassHelper.ToRGB(0,58,229)}
                       ),

           new cRampColor(9, ResourceHelper.GetString("RampColor.KEY9"),            new int[]{ClassHelper.ToRGB(254, 225, 225), ClassHelper.ToRGB(255, 195, 195), ClassHelper.ToRGB(255, 165, 165), ClassHelper.ToRGB(254, 135, 135),
                                                                                                ClassHelper.ToRGB(254, 105, 105), ClassHelper.ToRGB(254, 65, 65), ClassHelper.ToRGB(255, 0, 0), ClassHelper.ToRGB(224, 0, 0),
                                                                                                ClassHelper.ToRGB(199, 0, 0), ClassHelper.ToRGB(174, 0, 0), ClassHelper.ToRGB(149, 0, 0), ClassHelper.ToRGB(124, 0, 0),
                                                                                                ClassHelper.ToRGB(99, 0, 0)}
                       ),

            new cRampColor(10, ResourceHelper.GetString("RampColor.KEY10"),            new int[]{ClassHelper.ToRGB(254, 238, 225), ClassHelper.ToRGB(254, 221, 195), ClassHelper.ToRGB(254, 205, 165), ClassHelper.ToRGB(254, 188, 135),
                                                                                                ClassHelper.ToRGB(254, 172, 105), ClassHelper.ToRGB(254, 155, 75), ClassHelper.ToRGB(254, 136, 40), ClassHelper.ToRGB(254, 114, 0),
                                                                                                ClassHelper.ToRGB(234, 105, 0), ClassHelper.ToRGB(209, 93, 0), ClassHelper.ToRGB(184, 82, 0), ClassHelper.ToRGB(159, 71, 0),
                                                                                                ClassHelper.ToRGB(134, 60, 0)}
                       ),

            new cRampColor(11, ResourceHelper.GetString("RampColor.KEY11"),            new int[]{ClassHelper.ToRGB(254, 250, 225), ClassHelper.ToRGB(254, 245, 195), ClassHelper.ToRGB(254, 240, 165), ClassHelper.ToRGB(254, 236, 135),
                                                                                                ClassHelper.ToRGB(254, 231, 105), ClassHelper.ToRGB(254, 226, 75), ClassHelper.ToRGB(254, 221, 40), ClassHelper.ToRGB(254, 215, 0),
                                                                                                ClassHelper.ToRGB(234, 198, 0), ClassHelper.ToRGB(209, 177, 0), ClassHelper.ToRGB(184, 156, 0), ClassHelper.ToRGB(159, 135, 0),
                                                                                                ClassHelper.ToRGB(134, 113, 0)}
                       ),

            new cRampColor(12, ResourceHelper.GetString("RampColor.KEY12"),            new int[]{ClassHelper.ToRGB(246, 254, 225), ClassHelper.ToRGB(237, 254, 195), ClassHelper.ToRGB(229, 254, 165), ClassHelper.ToRGB(220, 254, 135),
                                                                                                ClassHelper.ToRGB(211, 254, 105), ClassHelper.ToRGB(203, 254, 75), ClassHelper.ToRGB(193, 254, 40), ClassHelper.ToRGB(181, 254, 0),
                                                                                                ClassHelper.ToRGB(167, 234, 0), ClassHelper.ToRGB(149, 209, 0), ClassHelper.ToRGB(131, 184, 0), ClassHelper.ToRGB(113, 159, 0),
                                                                                                ClassHelper.ToRGB(96, 134, 0)}
                       ),

            new cRampColor(13, ResourceHelper.GetString("RampColor.KEY13"),            new int[]{ClassHelper.ToRGB(230, 254, 230), ClassHelper.ToRGB(205, 254, 205), ClassHelper.ToRGB(175, 254, 175), ClassHelper.ToRGB(136, 254, 135),
                                                                                                ClassHelper.ToRGB(91, 254, 90), ClassHelper.ToRGB(47, 254, 45), ClassHelper.ToRGB(0, 255, 0), ClassHelper.ToRGB(2, 224, 0),
                                                                                                ClassHelper.ToRGB(2, 194, 0), ClassHelper.ToRGB(2, 169, 0), ClassHelper.ToRGB(1, 139, 0), ClassHelper.ToRGB(1, 114, 0),
                                                                                                ClassHelper.ToRGB(1, 84, 0)}
                       ),

            new cRampColor(14, ResourceHelper.GetString("RampColor.KEY14"),            new int[]{ClassHelper.ToRGB(225, 254, 245), ClassHelper.ToRGB(195, 254, 236), ClassHelper.ToRGB(165, 254, 227), ClassHelper.ToRGB(135, 254, 218),
                                                                                                ClassHelper.ToRGB(105, 254, 209), ClassHelper.ToRGB(75, 254, 200), ClassHelper.ToRGB(40, 254, 189), ClassHelper.ToRGB(0, 254, 177),
                                                                                                ClassHelper.ToRGB(0, 234, 163), ClassHelper.ToRGB(0, 209, 146), ClassHelper.ToRGB(0, 184, 128), ClassHelper.ToRGB(0, 159, 111),
                                                                                                ClassHelper.ToRGB(0, 134, 93)}
                       ),

            new cRampColor(15, ResourceHelper.GetString("RampColor.KEY15"),            new int[]{ClassHelper.ToRGB(225, 254, 254), ClassHelper.ToRGB(195, 254, 254), ClassHelper.ToRGB(165, 254, 254), ClassHelper.ToRGB(135, 254, 254),
                                                                                                ClassHelper.ToRGB(105, 254, 254), ClassHelper.ToRGB(75, 254, 254), ClassHelper.ToRGB(40, 254, 254), ClassHelper.ToRGB(0, 255, 255),
                                                                                                ClassHelper.ToRGB(0, 234, 234), ClassHelper.ToRGB(0, 214, 214), ClassHelper.ToRGB(0, 194, 194), ClassHelper.ToRGB(0, 174, 174),
                                                                                                ClassHelper.ToRGB(0, 154, 154)}
                       ),

            new cRampColor(16, ResourceHelper.GetString("RampColor.KEY16"),            new int[]{ClassHelper.ToRGB(225, 225, 254), ClassHelper.ToRGB(195, 196, 254), ClassHelper.ToRGB(165, 166, 254), ClassHelper.ToRGB(135, 137, 254),
                                                                                                ClassHelper.ToRGB(105, 107, 254), ClassHelper.ToRGB(75, 78, 254), ClassHelper.ToRGB(40, 44, 254), ClassHelper.ToRGB(0, 0, 255),
                                                                                                ClassHelper.ToRGB(0, 4, 234), ClassHelper.ToRGB(0, 4, 209), ClassHelper.ToRGB(0, 3, 184), ClassHelper.ToRGB(0, 3, 159),
                                                                                                ClassHelper.ToRGB(0, 2, 134)}
                       ),

            new cRampColor(17, ResourceHelper.GetString("RampColor.KEY17"),            new int[]{ClassHelper.ToRGB(250, 215, 254), ClassHelper.ToRGB(248, 195, 254), ClassHelper.ToRGB(247, 165, 254), ClassHelper.ToRGB(245, 135, 254),
                                                                                                ClassHelper.ToRGB(242, 95, 254), ClassHelper.ToRGB(234, 54, 249), ClassHelper.ToRGB(221, 0, 239), ClassHelper.ToRGB(207, 0, 224),
                                                                                                ClassHelper.ToRGB(184, 0, 204), ClassHelper.ToRGB(165, 0, 179), ClassHelper.ToRGB(138, 0, 149), ClassHelper.ToRGB(112, 0, 124),
                                                                                                ClassHelper.ToRGB(92, 0, 99)}
                       ),

            new cRampColor(18, ResourceHelper.GetString("RampColor.KEY18"),            new int[]{ClassHelper.ToRGB(254, 225, 246), ClassHelper.ToRGB(254, 195, 238), ClassHelper.ToRGB(254, 165, 230), ClassHelper.ToRGB(254, 135, 222),
                                                                                                ClassHelper.ToRGB(254, 105, 214), ClassHelper.ToRGB(254, 75, 206), ClassHelper.ToRGB(254, 40, 196), ClassHelper.ToRGB(254, 0, 185),
                                                                                                ClassHelper.ToRGB(234, 0, 171), ClassHelper.ToRGB(209, 0, 152), ClassHelper.ToRGB(184, 0, 134), ClassHelper.ToRGB(159, 0, 116),
                                                                                                ClassHelper.ToRGB(134, 0, 98)}
                       ),

            new cRampColor(19, ResourceHelper.GetString("RampColor.KEY19"),            new int[]{ClassHelper.ToRGB(245, 245, 245), ClassHelper.ToRGB(225, 225, 225), ClassHelper.ToRGB(205, 205, 205), ClassHelper.ToRGB(185, 185, 185),
                                                                                                ClassHelper.ToRGB(165, 165, 165), ClassHelper.ToRGB(145, 145, 145), ClassHelper.ToRGB(125, 125, 125), ClassHelper.ToRGB(105, 105, 105),
                                                                                                ClassHelper.ToRGB(85, 85, 85), ClassHelper.ToRGB(65, 65, 65), ClassHelper.ToRGB(45, 45, 45), ClassHelper.ToRGB(25, 25, 25),
                                                                                                ClassHelper.ToRGB(0, 0, 0)}
                       ),

            new cRampColor(20, ResourceHelper.GetString("RampColor.KEY20"),            new int[]{ClassHelper.ToRGB(23, 0, 220), ClassHelper.ToRGB(20, 0, 254), ClassHelper.ToRGB(85, 70, 254), ClassHelper.ToRGB(100, 103, 254),
                                                                                                ClassHelper.ToRGB(165, 166, 254), ClassHelper.ToRGB(210, 210, 254), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 210, 210),
                                                                                                ClassHelper.ToRGB(254, 160, 160), ClassHelper.ToRGB(254, 110, 110), ClassHelper.ToRGB(254, 70, 70), ClassHelper.ToRGB(255, 0, 0),
                                                                                                ClassHelper.ToRGB(219, 0, 0)}
                       ),

            new cRampColor(21, ResourceHelper.GetString("RampColor.KEY21"),            new int[]{ClassHelper.ToRGB(85, 85, 85), ClassHelper.ToRGB(115, 115, 115), ClassHelper.ToRGB(145, 145, 145), ClassHelper.ToRGB(170, 170, 170),
                                                                                                ClassHelper.ToRGB(195, 195, 195), ClassHelper.ToRGB(225, 225, 225), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 210, 210),
                                                                                                ClassHelper.ToRGB(254, 160, 160), ClassHelper.ToRGB(254, 110, 110), ClassHelper.ToRGB(254, 70, 70), ClassHelper.ToRGB(255, 0, 0),
                                                                                                ClassHelper.ToRGB(219, 0, 0) }
                       ),

            new cRampColor(22, ResourceHelper.GetString("RampColor.KEY22"),            new int[]{ClassHelper.ToRGB(23, 0, 220), ClassHelper.ToRGB(20, 0, 254), ClassHelper.ToRGB(85, 70, 254), ClassHelper.ToRGB(100, 103, 254),
                                                                                                ClassHelper.ToRGB(165, 166, 254), ClassHelper.ToRGB(210, 210, 254), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 230, 210),
                                                                                                ClassHelper.ToRGB(254, 205, 165), ClassHelper.ToRGB(254, 177, 115), ClassHelper.ToRGB(254, 152, 70), ClassHelper.ToRGB(254, 114, 0),
                                                                                                ClassHelper.ToRGB(219, 98, 0)}
                       ),

            new cRampColor(23, ResourceHelper.GetString("RampColor.KEY23"),            new int[]{ClassHelper.ToRGB(197, 0, 219), ClassHelper.ToRGB(229, 0, 254), ClassHelper.ToRGB(236, 70, 254), ClassHelper.ToRGB(240, 110, 254),
                                                                                                ClassHelper.ToRGB(245, 165, 254), ClassHelper.ToRGB(250, 195, 255), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 230, 210),
                                                                                                ClassHelper.ToRGB(254, 205, 165), ClassHelper.ToRGB(254, 177, 115), ClassHelper.ToRGB(254, 152, 70), ClassHelper.ToRGB(254, 114, 0),
                                                                                                ClassHelper.ToRGB(219, 98, 0)}
                       ),

            new cRampColor(24, ResourceHelper.GetString("RampColor.KEY24"),            new int[]{ClassHelper.ToRGB(2, 220, 0), ClassHelper.ToRGB(0, 255, 0), ClassHelper.ToRGB(72, 254, 70), ClassHelper.ToRGB(111, 254, 110),
                                                                                                ClassHelper.ToRGB(166, 255, 165), ClassHelper.ToRGB(195, 255, 195), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 210, 210),
                                                                                                ClassHelper.ToRGB(254, 160, 160), ClassHelper.ToRGB(254, 110, 110), ClassHelper.ToRGB(254, 70, 70), ClassHelper.ToRGB(255, 0, 0),
                                                                                                ClassHelper.ToRGB(219, 0, 0)}
                       ),

            new cRampColor(25, ResourceHelper.GetString("RampColor.KEY25"),            new int[]{ClassHelper.ToRGB(2, 220, 0), ClassHelper.ToRGB(0, 255, 0), ClassHelper.ToRGB(72, 254, 70), ClassHelper.ToRGB(111, 254, 110),
                                                                                                ClassHelper.ToRGB(166, 255, 165), ClassHelper.ToRGB(195, 255, 195), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 230, 210),
                                                                                                ClassHelper.ToRGB(254, 205, 165), ClassHelper.ToRGB(254, 177, 115), ClassHelper.ToRGB(254, 152, 70), ClassHelper.ToRGB(254, 114, 0),
                                                                                                ClassHelper.ToRGB(219, 98, 0)}
                       ),

            new cRampColor(26, ResourceHelper.GetString("RampColor.KEY26"),            new int[]{ClassHelper.ToRGB(90, 52, 45), ClassHelper.ToRGB(115, 73, 58), ClassHelper.ToRGB(141, 98, 71), ClassHelper.ToRGB(168, 126, 84),
                                                                                                ClassHelper.ToRGB(196, 164, 131), ClassHelper.ToRGB(225, 207, 188), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(208, 227, 224),
                                                                                                ClassHelper.ToRGB(166, 199, 194), ClassHelper.ToRGB(129, 172, 164), ClassHelper.ToRGB(96, 144, 136), ClassHelper.ToRGB(68, 117, 108),
                                                                                                ClassHelper.ToRGB(45, 90, 82)}
                       ),

            new cRampColor(27, ResourceHelper.GetString("RampColor.KEY27"),            new int[]{ClassHelper.ToRGB(57, 0, 115), ClassHelper.ToRGB(80, 23, 138), ClassHelper.ToRGB(107, 53, 161), ClassHelper.ToRGB(138, 92, 184),
                                                                                                ClassHelper.ToRGB(173, 138, 208), ClassHelper.ToRGB(212, 193, 231), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(195, 227, 189),
                                                                                                ClassHelper.ToRGB(144, 199, 133), ClassHelper.ToRGB(100, 172, 86), ClassHelper.ToRGB(64, 144, 48), ClassHelper.ToRGB(35, 117, 19),
                                                                                                ClassHelper.ToRGB(15, 90, 0)}
                       ),

            new cRampColor(28, ResourceHelper.GetString("RampColor.KEY28"),            new int[]{ClassHelper.ToRGB(0, 219, 219), ClassHelper.ToRGB(0, 255, 255), ClassHelper.ToRGB(70, 254, 254), ClassHelper.ToRGB(115, 254, 254),
                                                                                                ClassHelper.ToRGB(165, 254, 254), ClassHelper.ToRGB(210, 254, 254), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 210, 210),
                                                                                                ClassHelper.ToRGB(254, 160, 160), ClassHelper.ToRGB(254, 110, 110), ClassHelper.ToRGB(254, 70, 70), ClassHelper.ToRGB(255, 0, 0),
                                                                                                ClassHelper.ToRGB(219, 0, 0)}
                       ),

            new cRampColor(29, ResourceHelper.GetString("RampColor.KEY29"),            new int[]{ClassHelper.ToRGB(0, 219, 219), ClassHelper.ToRGB(0, 255, 255), ClassHelper.ToRGB(70, 254, 254), ClassHelper.ToRGB(115, 254, 254),
                                                                                                ClassHelper.ToRGB(165, 254, 254), ClassHelper.ToRGB(210, 254, 254), ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(254, 230, 210),
                                                                                                ClassHelper.ToRGB(254, 205, 165), ClassHelper.ToRGB(254, 177, 115), ClassHelper.ToRGB(254, 152, 70), ClassHelper.ToRGB(254, 114, 0),
                                                                                                ClassHelper.ToRGB(219, 98, 0)}
                       ),

            new cRampColor(30, ResourceHelper.GetString("RampColor.KEY30"),            new int[]{ClassHelper.ToRGB(247, 254, 0), ClassHelper.ToRGB(254, 245, 0), ClassHelper.ToRGB(254, 227, 0), ClassHelper.ToRGB(254, 209, 0),
                                                                                                ClassHelper.ToRGB(254, 191, 0), ClassHelper.ToRGB(254, 173, 0), ClassHelper.ToRGB(254, 155, 0), ClassHelper.ToRGB(254, 131, 0),
                                                                                                ClassHelper.ToRGB(254, 108, 0), ClassHelper.ToRGB(254, 90, 0), ClassHelper.ToRGB(254, 60, 0), ClassHelper.ToRGB(254, 36, 0),
                                                                                                ClassHelper.ToRGB(255, 0, 0)}
                       ),

            new cRampColor(31, ResourceHelper.GetString("RampColor.KEY31"),            new int[]{ClassHelper.ToRGB(255, 234, 190), ClassHelper.ToRGB(244, 218, 170), ClassHelper.ToRGB(234, 202, 151), ClassHelper.ToRGB(224, 185, 134),
                                                                                                ClassHelper.ToRGB(214, 169, 117), ClassHelper.ToRGB(205, 153, 102), ClassHelper.ToRGB(188, 134, 93), ClassHelper.ToRGB(172, 116, 85),
                                                                                                ClassHelper.ToRGB(155, 99, 77), ClassHelper.ToRGB(139, 84, 69), ClassHelper.ToRGB(122, 70, 61), ClassHelper.ToRGB(106, 56, 53),
                                                                                                ClassHelper.ToRGB(90, 45, 45)}
                       ),

            new cRampColor(32, ResourceHelper.GetString("RampColor.KEY32"),            new int[]{ClassHelper.ToRGB(220, 0, 0), ClassHelper.ToRGB(239, 0, 0), ClassHelper.ToRGB(254, 0, 48), ClassHelper.ToRGB(254, 0, 96),
                                                                                                ClassHelper.ToRGB(254, 0, 143), ClassHelper.ToRGB(254, 0, 203), ClassHelper.ToRGB(255, 0, 255), ClassHelper.ToRGB(223, 0, 254),
                                                                                                ClassHelper.ToRGB(187, 0, 254), ClassHelper.ToRGB(151, 0, 254), ClassHelper.ToRGB(116, 0, 254), ClassHelper.ToRGB(56, 0, 254),
                                                                                                ClassHelper.ToRGB(0, 0, 255)}
                       ),

            new cRampColor(33, ResourceHelper.GetString("RampColor.KEY33"),            new int[]{ClassHelper.ToRGB(0, 254, 58), ClassHelper.ToRGB(0, 254, 88), ClassHelper.ToRGB(0, 254, 118), ClassHelper.ToRGB(0, 254, 147),
                                                                                                ClassHelper.ToRGB(0, 254, 177), ClassHelper.ToRGB(0, 254, 207), ClassHelper.ToRGB(0, 254, 237), ClassHelper.ToRGB(0, 243, 254),
                                                                                                ClassHelper.ToRGB(0, 213, 254), ClassHelper.ToRGB(0, 183, 254), ClassHelper.ToRGB(0, 124, 254), ClassHelper.ToRGB(0, 94, 254),
                                                                                                ClassHelper.ToRGB(0, 0, 255)}
                       ),

            new cRampColor(34, ResourceHelper.GetString("RampColor.KEY34"),            new int[]{ClassHelper.ToRGB(255, 255, 0), ClassHelper.ToRGB(229, 254, 0), ClassHelper.ToRGB(205, 254, 0), ClassHelper.ToRGB(169, 254, 0),
                                                                                                ClassHelper.ToRGB(116, 254, 0), ClassHelper.ToRGB(62, 254, 0), ClassHelper.ToRGB(2, 234, 0), ClassHelper.ToRGB(0, 221, 102),
                                                                                                ClassHelper.ToRGB(0, 219, 153), ClassHelper.ToRGB(0, 169, 138), ClassHelper.ToRGB(0, 135, 165), ClassHelper.ToRGB(0, 80, 165),
                                                                                                ClassHelper.ToRGB(13, 0, 130)}
                       ),

            new cRampColor(35, ResourceHelper.GetString("RampColor.KEY35"),            new int[]{ClassHelper.ToRGB(175, 254, 230), ClassHelper.ToRGB(151, 254, 150), ClassHelper.ToRGB(254, 247, 130), ClassHelper.ToRGB(122, 204, 0),
                                                                                                ClassHelper.ToRGB(1, 130, 0), ClassHelper.ToRGB(229, 161, 0), ClassHelper.ToRGB(229, 124, 31), ClassHelper.ToRGB(219, 103, 0),
                                                                                                ClassHelper.ToRGB(199, 74, 35), ClassHelper.ToRGB(169, 0, 0), ClassHelper.ToRGB(87, 52, 20), ClassHelper.ToRGB(185, 185, 185),
                                                                                                ClassHelper.ToRGB(255, 255, 255)}
                       ),

            new cRampColor(36, ResourceHelper.GetString("RampColor.KEY36"),            new int[]{ClassHelper.ToRGB(175, 230, 219), ClassHelper.ToRGB(228, 254, 180), ClassHelper.ToRGB(255, 251, 195), ClassHelper.ToRGB(249, 254, 156),
                                                                                                ClassHelper.ToRGB(224, 211, 123), ClassHelper.ToRGB(218, 165, 32), ClassHelper.ToRGB(186, 165, 99), ClassHelper.ToRGB(161, 102, 50),
                                                                                                ClassHelper.ToRGB(155, 122, 96), ClassHelper.ToRGB(157, 174, 175), ClassHelper.ToRGB(216, 191, 216), ClassHelper.ToRGB(197, 220, 220),
                                                                                                ClassHelper.ToRGB(255, 255, 255)}
                       ),

            new cRampColor(37, ResourceHelper.GetString("RampColor.KEY37"),            new int[]{ClassHelper.ToRGB(210, 254, 218), ClassHelper.ToRGB(198, 254, 231), ClassHelper.ToRGB(157, 254, 225), ClassHelper.ToRGB(116, 241, 247),
                                                                                                ClassHelper.ToRGB(0, 255, 255), ClassHelper.ToRGB(82, 230, 254), ClassHelper.ToRGB(126, 191, 254), ClassHelper.ToRGB(65, 154, 219),
                                                                                                ClassHelper.ToRGB(0, 122, 240), ClassHelper.ToRGB(0, 0, 255), ClassHelper.ToRGB(23, 0, 220), ClassHelper.ToRGB(16, 0, 199),
                                                                                                ClassHelper.ToRGB(13, 0, 130)}
                       ),

            new cRampColor(38, ResourceHelper.GetString("RampColor.KEY38"),            new int[]{ClassHelper.ToRGB(255, 0, 0), ClassHelper.ToRGB(254, 90, 0), ClassHelper.ToRGB(254, 179, 0), ClassHelper.ToRGB(241, 254, 0),
                                                                                                ClassHelper.ToRGB(151, 254, 0), ClassHelper.ToRGB(3, 254, 0), ClassHelper.ToRGB(0, 254, 147), ClassHelper.ToRGB(0, 254, 237),
                                                                                                ClassHelper.ToRGB(0, 183, 254), ClassHelper.ToRGB(0, 0, 255), ClassHelper.ToRGB(175, 0, 254), ClassHelper.ToRGB(254, 0, 245),
                                                                                                ClassHelper.ToRGB(254, 0, 155)}
                       ),

            new cRampColor(39, ResourceHelper.GetString("RampColor.KEY39"),            new int[]{ClassHelper.ToRGB(205, 133, 63), ClassHelper.ToRGB(255, 165, 0), ClassHelper.ToRGB(255, 215, 0), ClassHelper.ToRGB(255, 255, 0),
                                                                                                ClassHelper.ToRGB(186, 237, 0), ClassHelper.ToRGB(111, 254, 38), ClassHelper.ToRGB(0, 205, 102), ClassHelper.ToRGB(2, 220, 0),
                                                                                                ClassHelper.ToRGB(2, 186, 0), ClassHelper.ToRGB(0, 139, 0), ClassHelper.ToRGB(0, 134, 139), ClassHelper.ToRGB(43, 101, 129),
                                                                                                ClassHelper.ToRGB(31, 71, 145)}
                       ),

            new cRampColor(40, ResourceHelper.GetString("RampColor.KEY40"),            new int[]{ClassHelper.ToRGB(255, 255, 255), ClassHelper.ToRGB(240, 100, 150), ClassHelper.ToRGB(175, 0, 254), ClassHelper.ToRGB(0, 0, 255),
                                                                                                ClassHelper.ToRGB(0, 130, 255), ClassHelper.ToRGB(0, 209, 220), ClassHelper.ToRGB(0, 254, 177), ClassHelper.ToRGB(0, 255, 0),
                                                                                                ClassHelper.ToRGB(181, 255, 0), ClassHelper.ToRGB(255, 255, 0), ClassHelper.ToRGB(254, 179, 0), ClassHelper.ToRGB(203, 72, 0),
                                                                                                ClassHelper.ToRGB(179, 0, 0)}
                       ),

            new cRampColor(41, ResourceHelper.GetString("RampColor.KEY41"),            new int[]{ClassHelper.ToRGB(255, 236, 139), ClassHelper.ToRGB(254, 200, 124), ClassHelper.ToRGB(238, 201, 0), ClassHelper.ToRGB(238, 154, 73),
                                                                                                ClassHelper.ToRGB(205, 173, 0), ClassHelper.ToRGB(205, 190, 112), ClassHelper.ToRGB(162, 205, 90), ClassHelper.ToRGB(154, 205, 50),
                                                                                                ClassHelper.ToRGB(0, 205, 0), ClassHelper.ToRGB(69, 139, 0), ClassHelper.ToRGB(122, 138, 52), ClassHelper.ToRGB(1, 130, 0),
                                                                                                ClassHelper.ToRGB(1, 100, 0)}
                       ),

            new cRampColor(42, ResourceHelper.GetString("RampColor.KEY42"),            new int[]{ClassHelper.ToRGB(205, 51, 51), ClassHelper.ToRGB(238, 154, 73), ClassHelper.ToRGB(238, 201, 0), ClassHelper.ToRGB(255, 246, 143),
                                                                                                ClassHelper.ToRGB(188, 238, 104), ClassHelper.ToRGB(181, 255, 0), ClassHelper.ToRGB(171, 219, 118), ClassHelper.ToRGB(154, 205, 50),
                                                                                                ClassHelper.ToRGB(0, 205, 0), ClassHelper.ToRGB(69, 139, 0), ClassHelper.ToRGB(122, 138, 52), ClassHelper.ToRGB(1, 130, 0),
                                                                                                ClassHelper.ToRGB(1, 100, 0)}
                       )

        };

		/// <summary>
		/// Static constructor, run once per process before the type is first used by instances.
		/// </summary>
		static cRampColorsUI()
		{
            // Calls InitResourceHelper with the namespace name; the instance constructor makes the
            // same call again for every new control.
            ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
		}

		/// <summary>
		/// Builds the child controls, then, outside design mode, binds the preset table to the
		/// drop-down and selects the custom entry. The order matters: the binding uses controls
		/// that exist only after InitializeComponent, and the final selection relies on the
		/// handlers that InitializeComponent wires up.
		/// </summary>
		public cRampColorsUI()
		{
            // Same call as in the static constructor, repeated here for each instance before any
            // resource-backed layout is loaded.
            ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			// Must run first. It creates lstThSchemas, the swatches and the preview, loads their
			// layout from resources, and attaches the Click, Paint, CheckedChanged and
			// SelectedIndexChanged handlers used below.
			InitializeComponent();
            // The whole binding block is skipped when DesignMode reports true, which leaves the
            // drop-down empty and the selection at -1.
            if(!this.DesignMode)
            {
                // BeginUpdate and EndUpdate bracket the binding so the list is not redrawn while
                // its items are being replaced.
                lstThSchemas.BeginUpdate();
                // Binds the shared static array itself, not a copy, so the list items are the same
                // cRampColor objects that other instances show and that GetSelectedRampColor may
                // return.
                lstThSchemas.DataSource = ms_oDefaultRampColors;
                // DisplayMember and ValueMember are looked up by name on cRampColor, so these
                // strings must keep the exact spelling and case of its members.
                lstThSchemas.DisplayMember = "Name";
                lstThSchemas.ValueMember = "id";
                // Ends the update started above; the list can repaint from here on.
                lstThSchemas.EndUpdate();
                // Selects the custom entry with id -1. If this changes the index,
                // lstThSchemas_SelectedIndexChanged runs, shows the swatches and captions, and
                // invalidates the preview, so the first paint uses the two swatch colours.
                lstThSchemas.SelectedIndex = 0;
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose call; on the finalizer
			// path, where disposing is false, only the base class runs.
			if( disposing )
			{
				// components stays null unless a designer container was created;
				// InitializeComponent here never assigns it, so this check guards that case.
				if (components != null) 
				{
					// Disposes the designer container and every component it holds.
					components.Dispose();
				}
			}
			// Reached on both paths so the base UserControl releases its own resources, including
			// its child controls.
			base.Dispose( disposing );
		}

		#region Diseñador de componentes
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cRampColorsUI));
            this.pctEndColor = new System.Windows.Forms.PictureBox();
            this.pctIniColor = new System.Windows.Forms.PictureBox();
            this.lblCaption5 = new System.Windows.Forms.Label();
            this.lblCaption4 = new System.Windows.Forms.Label();
            this.pctPicture = new System.Windows.Forms.PictureBox();
            this.chkInvertColors = new System.Windows.Forms.CheckBox();
            this.lstThSchemas = new System.Windows.Forms.ComboBox();
            this.lblCaption3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pctEndColor
            // 
            this.pctEndColor.AccessibleDescription = resources.GetString("pctEndColor.AccessibleDescription");
            this.pctEndColor.AccessibleName = resources.GetString("pctEndColor.AccessibleName");
            this.pctEndColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctEndColor.Anchor")));
            this.pctEndColor.BackColor = System.Drawing.SystemColors.WindowText;
            this.pctEndColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctEndColor.BackgroundImage")));
            this.pctEndColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pctEndColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pctEndColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctEndColor.Dock")));
            this.pctEndColor.Enabled = ((bool)(resources.GetObject("pctEndColor.Enabled")));
            this.pctEndColor.Font = ((System.Drawing.Font)(resources.GetObject("pctEndColor.Font")));
            this.pctEndColor.Image = ((System.Drawing.Image)(resources.GetObject("pctEndColor.Image")));
            this.pctEndColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctEndColor.ImeMode")));
            this.pctEndColor.Location = ((System.Drawing.Point)(resources.GetObject("pctEndColor.Location")));
            this.pctEndColor.Name = "pctEndColor";
            this.pctEndColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctEndColor.RightToLeft")));
            this.pctEndColor.Size = ((System.Drawing.Size)(resources.GetObject("pctEndColor.Size")));
            this.pctEndColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctEndColor.SizeMode")));
            this.pctEndColor.TabIndex = ((int)(resources.GetObject("pctEndColor.TabIndex")));
            this.pctEndColor.TabStop = false;
            this.pctEndColor.Text = resources.GetString("pctEndColor.Text");
            this.pctEndColor.Visible = ((bool)(resources.GetObject("pctEndColor.Visible")));
            this.pctEndColor.Click += new System.EventHandler(this.pctEndColor_Click);
            // 
            // pctIniColor
            // 
            this.pctIniColor.AccessibleDescription = resources.GetString("pctIniColor.AccessibleDescription");
            this.pctIniColor.AccessibleName = resources.GetString("pctIniColor.AccessibleName");
            this.pctIniColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctIniColor.Anchor")));
            this.pctIniColor.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.pctIniColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctIniColor.BackgroundImage")));
            this.pctIniColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pctIniColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pctIniColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctIniColor.Dock")));
            this.pctIniColor.Enabled = ((bool)(resources.GetObject("pctIniColor.Enabled")));
            this.pctIniColor.Font = ((System.Drawing.Font)(resources.GetObject("pctIniColor.Font")));
            this.pctIniColor.Image = ((System.Drawing.Image)(resources.GetObject("pctIniColor.Image")));
            this.pctIniColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctIniColor.ImeMode")));
            this.pctIniColor.Location = ((System.Drawing.Point)(resources.GetObject("pctIniColor.Location")));
            this.pctIniColor.Name = "pctIniColor";
            this.pctIniColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctIniColor.RightToLeft")));
            this.pctIniColor.Size = ((System.Drawing.Size)(resources.GetObject("pctIniColor.Size")));
            this.pctIniColor.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctIniColor.SizeMode")));
            this.pctIniColor.TabIndex = ((int)(resources.GetObject("pctIniColor.TabIndex")));
            this.pctIniColor.TabStop = false;
            this.pctIniColor.Text = resources.GetString("pctIniColor.Text");
            this.pctIniColor.Visible = ((bool)(resources.GetObject("pctIniColor.Visible")));
            this.pctIniColor.Click += new System.EventHandler(this.pctIniColor_Click);
            // 
            // lblCaption5
            // 
            this.lblCaption5.AccessibleDescription = resources.GetString("lblCaption5.AccessibleDescription");
            this.lblCaption5.AccessibleName = resources.GetString("lblCaption5.AccessibleName");
            this.lblCaption5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption5.Anchor")));
            this.lblCaption5.AutoSize = ((bool)(resources.GetObject("lblCaption5.AutoSize")));
            this.lblCaption5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption5.Dock")));
            this.lblCaption5.Enabled = ((bool)(resources.GetObject("lblCaption5.Enabled")));
            this.lblCaption5.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption5.Font")));
            this.lblCaption5.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption5.Image")));
            this.lblCaption5.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption5.ImageAlign")));
            this.lblCaption5.ImageIndex = ((int)(resources.GetObject("lblCaption5.ImageIndex")));
            this.lblCaption5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption5.ImeMode")));
            this.lblCaption5.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption5.Location")));
            this.lblCaption5.Name = "lblCaption5";
            this.lblCaption5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption5.RightToLeft")));
            this.lblCaption5.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption5.Size")));
            this.lblCaption5.TabIndex = ((int)(resources.GetObject("lblCaption5.TabIndex")));
            this.lblCaption5.Text = resources.GetString("lblCaption5.Text");
            this.lblCaption5.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption5.TextAlign")));
            this.lblCaption5.Visible = ((bool)(resources.GetObject("lblCaption5.Visible")));
            // 
            // lblCaption4
            // 
            this.lblCaption4.AccessibleDescription = resources.GetString("lblCaption4.AccessibleDescription");
            this.lblCaption4.AccessibleName = resources.GetString("lblCaption4.AccessibleName");
            this.lblCaption4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption4.Anchor")));
            this.lblCaption4.AutoSize = ((bool)(resources.GetObject("lblCaption4.AutoSize")));
            this.lblCaption4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption4.Dock")));
            this.lblCaption4.Enabled = ((bool)(resources.GetObject("lblCaption4.Enabled")));
            this.lblCaption4.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption4.Font")));
            this.lblCaption4.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption4.Image")));
            this.lblCaption4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption4.ImageAlign")));
            this.lblCaption4.ImageIndex = ((int)(resources.GetObject("lblCaption4.ImageIndex")));
            this.lblCaption4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption4.ImeMode")));
            this.lblCaption4.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption4.Location")));
            this.lblCaption4.Name = "lblCaption4";
            this.lblCaption4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption4.RightToLeft")));
            this.lblCaption4.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption4.Size")));
            this.lblCaption4.TabIndex = ((int)(resources.GetObject("lblCaption4.TabIndex")));
            this.lblCaption4.Text = resources.GetString("lblCaption4.Text");
            this.lblCaption4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption4.TextAlign")));
            this.lblCaption4.Visible = ((bool)(resources.GetObject("lblCaption4.Visible")));
            // 
            // pctPicture
            // 
            this.pctPicture.AccessibleDescription = resources.GetString("pctPicture.AccessibleDescription");
            this.pctPicture.AccessibleName = resources.GetString("pctPicture.AccessibleName");
            this.pctPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctPicture.Anchor")));
            this.pctPicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctPicture.BackgroundImage")));
            this.pctPicture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pctPicture.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctPicture.Dock")));
            this.pctPicture.Enabled = ((bool)(resources.GetObject("pctPicture.Enabled")));
            this.pctPicture.Font = ((System.Drawing.Font)(resources.GetObject("pctPicture.Font")));
            this.pctPicture.Image = ((System.Drawing.Image)(resources.GetObject("pctPicture.Image")));
            this.pctPicture.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctPicture.ImeMode")));
            this.pctPicture.Location = ((System.Drawing.Point)(resources.GetObject("pctPicture.Location")));
            this.pctPicture.Name = "pctPicture";
            this.pctPicture.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctPicture.RightToLeft")));
            this.pctPicture.Size = ((System.Drawing.Size)(resources.GetObject("pctPicture.Size")));
            this.pctPicture.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctPicture.SizeMode")));
            this.pctPicture.TabIndex = ((int)(resources.GetObject("pctPicture.TabIndex")));
            this.pctPicture.TabStop = false;
            this.pctPicture.Text = resources.GetString("pctPicture.Text");
            this.pctPicture.Visible = ((bool)(resources.GetObject("pctPicture.Visible")));
            this.pctPicture.Paint += new System.Windows.Forms.PaintEventHandler(this.pctPicture_Paint);
            // 
            // chkInvertColors
            // 
            this.chkInvertColors.AccessibleDescription = resources.GetString("chkInvertColors.AccessibleDescription");
            this.chkInvertColors.AccessibleName = resources.GetString("chkInvertColors.AccessibleName");
            this.chkInvertColors.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkInvertColors.Anchor")));
            this.chkInvertColors.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkInvertColors.Appearance")));
            this.chkInvertColors.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkInvertColors.BackgroundImage")));
            this.chkInvertColors.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkInvertColors.CheckAlign")));
            this.chkInvertColors.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkInvertColors.Dock")));
            this.chkInvertColors.Enabled = ((bool)(resources.GetObject("chkInvertColors.Enabled")));
            this.chkInvertColors.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkInvertColors.FlatStyle")));
            this.chkInvertColors.Font = ((System.Drawing.Font)(resources.GetObject("chkInvertColors.Font")));
            this.chkInvertColors.Image = ((System.Drawing.Image)(resources.GetObject("chkInvertColors.Image")));
            this.chkInvertColors.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkInvertColors.ImageAlign")));
            this.chkInvertColors.ImageIndex = ((int)(resources.GetObject("chkInvertColors.ImageIndex")));
            this.chkInvertColors.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkInvertColors.ImeMode")));
            this.chkInvertColors.Location = ((System.Drawing.Point)(resources.GetObject("chkInvertColors.Location")));
            this.chkInvertColors.Name = "chkInvertColors";
            this.chkInvertColors.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkInvertColors.RightToLeft")));
            this.chkInvertColors.Size = ((System.Drawing.Size)(resources.GetObject("chkInvertColors.Size")));
            this.chkInvertColors.TabIndex = ((int)(resources.GetObject("chkInvertColors.TabIndex")));
            this.chkInvertColors.Text = resources.GetString("chkInvertColors.Text");
            this.chkInvertColors.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkInvertColors.TextAlign")));
            this.chkInvertColors.Visible = ((bool)(resources.GetObject("chkInvertColors.Visible")));
            this.chkInvertColors.CheckedChanged += new System.EventHandler(this.chkInvertColors_CheckedChanged);
            // 
            // lstThSchemas
            // 
            this.lstThSchemas.AccessibleDescription = resources.GetString("lstThSchemas.AccessibleDescription");
            this.lstThSchemas.AccessibleName = resources.GetString("lstThSchemas.AccessibleName");
            this.lstThSchemas.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstThSchemas.Anchor")));
            this.lstThSchemas.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstThSchemas.BackgroundImage")));
            this.lstThSchemas.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstThSchemas.Dock")));
            this.lstThSchemas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstThSchemas.Enabled = ((bool)(resources.GetObject("lstThSchemas.Enabled")));
            this.lstThSchemas.Font = ((System.Drawing.Font)(resources.GetObject("lstThSchemas.Font")));
            this.lstThSchemas.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstThSchemas.ImeMode")));
            this.lstThSchemas.IntegralHeight = ((bool)(resources.GetObject("lstThSchemas.IntegralHeight")));
            this.lstThSchemas.ItemHeight = ((int)(resources.GetObject("lstThSchemas.ItemHeight")));
            this.lstThSchemas.Location = ((System.Drawing.Point)(resources.GetObject("lstThSchemas.Location")));
            this.lstThSchemas.MaxDropDownItems = ((int)(resources.GetObject("lstThSchemas.MaxDropDownItems")));
            this.lstThSchemas.MaxLength = ((int)(resources.GetObject("lstThSchemas.MaxLength")));
            this.lstThSchemas.Name = "lstThSchemas";
            this.lstThSchemas.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstThSchemas.RightToLeft")));
            this.lstThSchemas.Size = ((System.Drawing.Size)(resources.GetObject("lstThSchemas.Size")));
            this.lstThSchemas.TabIndex = ((int)(resources.GetObject("lstThSchemas.TabIndex")));
            this.lstThSchemas.Text = resources.GetString("lstThSchemas.Text");
            this.lstThSchemas.Visible = ((bool)(resources.GetObject("lstThSchemas.Visible")));
            this.lstThSchemas.SelectedIndexChanged += new System.EventHandler(this.lstThSchemas_SelectedIndexChanged);
            // 
            // lblCaption3
            // 
            this.lblCaption3.AccessibleDescription = resources.GetString("lblCaption3.AccessibleDescription");
            this.lblCaption3.AccessibleName = resources.GetString("lblCaption3.AccessibleName");
            this.lblCaption3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption3.Anchor")));
            this.lblCaption3.AutoSize = ((bool)(resources.GetObject("lblCaption3.AutoSize")));
            this.lblCaption3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption3.Dock")));
            this.lblCaption3.Enabled = ((bool)(resources.GetObject("lblCaption3.Enabled")));
            this.lblCaption3.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption3.Font")));
            this.lblCaption3.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption3.Image")));
            this.lblCaption3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption3.ImageAlign")));
            this.lblCaption3.ImageIndex = ((int)(resources.GetObject("lblCaption3.ImageIndex")));
            this.lblCaption3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption3.ImeMode")));
            this.lblCaption3.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption3.Location")));
            this.lblCaption3.Name = "lblCaption3";
            this.lblCaption3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption3.RightToLeft")));
            this.lblCaption3.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption3.Size")));
            this.lblCaption3.TabIndex = ((int)(resources.GetObject("lblCaption3.TabIndex")));
            this.lblCaption3.Text = resources.GetString("lblCaption3.Text");
            this.lblCaption3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption3.TextAlign")));
            this.lblCaption3.Visible = ((bool)(resources.GetObject("lblCaption3.Visible")));
            // 
            // cRampColorsUI
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.pctEndColor);
            this.Controls.Add(this.pctIniColor);
            this.Controls.Add(this.lblCaption5);
            this.Controls.Add(this.lblCaption4);
            this.Controls.Add(this.pctPicture);
            this.Controls.Add(this.chkInvertColors);
            this.Controls.Add(this.lstThSchemas);
            this.Controls.Add(this.lblCaption3);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "cRampColorsUI";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Replaces the custom ramp's first colour. The swatch's BackColor is the only place this
		/// colour is kept, so assigning it both records the choice and displays it. The preview is
		/// then invalidated so the next paint rebuilds the ramp from the new value.
		/// </summary>
		private void pctIniColor_Click(object sender, System.EventArgs e)
		{
			// A fresh dialog on every click; no custom colours chosen in an earlier dialog are
			// carried over by this code.
			ColorDialog oDlg = new ColorDialog();
			// FullOpen shows the custom-colour section at once, so any RGB value can be picked and
			// not only the basic palette.
			oDlg.FullOpen = true;
			// Seeds the dialog with the current colour, so confirming without a change keeps the
			// ramp as it was.
			oDlg.Color = pctIniColor.BackColor;
			// Cancel or closing the dialog gives a result other than OK; the swatch and the
			// preview are then left untouched.
			if (oDlg.ShowDialog() != DialogResult.OK)
				return;
			// Stores the new start colour; GetSelectedRampColor will use it on its next call.
			pctIniColor.BackColor = oDlg.Color;
			// Invalidate only queues a repaint; pctPicture_Paint recalculates the ramp from both
			// swatches when it runs.
			pctPicture.Invalidate();
		}

		/// <summary>
		/// Mirror of pctIniColor_Click for the custom ramp's second colour. A hidden control
		/// receives no clicks, so this runs only while the custom entry is selected and the swatch
		/// is visible.
		/// </summary>
		private void pctEndColor_Click(object sender, System.EventArgs e)
		{
			// A new dialog per click, set up the same way as for the start colour.
			ColorDialog oDlg = new ColorDialog();
			oDlg.FullOpen = true;
			// Seeds the dialog with the current end colour; at first this is the system WindowText
			// colour set in InitializeComponent.
			oDlg.Color = pctEndColor.BackColor;
			// Any result other than OK leaves the end colour and the preview unchanged.
			if (oDlg.ShowDialog() != DialogResult.OK)
				return;
			// The swatch's BackColor is the stored end colour that both the paint handler and
			// GetSelectedRampColor read.
			pctEndColor.BackColor = oDlg.Color;
			// Queues a repaint so the stripes show the new end colour.
			pctPicture.Invalidate();
		}

		/// <summary>
		/// Changing the check box needs only a repaint. The paint handler and GetSelectedRampColor
		/// read chkInvertColors.Checked directly, so no other state has to be updated.
		/// </summary>
		private void chkInvertColors_CheckedChanged(object sender, System.EventArgs e)
		{
			// The next paint inverts the custom ramp by swapping its endpoints, or asks the preset
			// for its inverted list.
			pctPicture.Invalidate();
		}

		/// <summary>
		/// Switches the control between custom mode, at index 0, and preset mode. It runs on every
		/// change of selection, whether by the user or by code such as the constructor.
		/// </summary>
		private void lstThSchemas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The chained assignment evaluates the comparison once and gives all four controls the
			// same value: true only for index 0. For a preset (index 1 or more) or for no
			// selection (-1), both swatches and their captions are hidden. Their BackColor values
			// are kept, so returning to the custom entry restores the last chosen colours.
			lblCaption4.Visible	= lblCaption5.Visible = pctIniColor.Visible = pctEndColor.Visible = (this.lstThSchemas.SelectedIndex == 0);
			// Repaints the preview for the entry that is now selected.
			pctPicture.Invalidate();
		}

		/// <summary>
		/// Draws the current ramp as horizontal stripes, the first colour at the top and each
		/// stripe spanning the full width. The colour list is rebuilt on every paint from the
		/// selection, the check box and the swatches, so there is no cached ramp that could go
		/// stale.
		/// </summary>
		private void pctPicture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Remains null when nothing is selected, and then this handler draws nothing.
			int[] oRampColors = null;
			// Index 0 is the custom slot, so its colours come from the two swatches and not from
			// the array element's own list.
			if (this.lstThSchemas.SelectedIndex == 0)
			{
				// Inversion for the custom ramp swaps the two endpoint colours passed to
				// CalculateRampColors instead of passing a flag. The argument 10 and this swap are
				// the same as in GetSelectedRampColor, so the preview shows exactly what that
				// method returns.
				oRampColors = !chkInvertColors.Checked ? cRampColor.CalculateRampColors(pctIniColor.BackColor, pctEndColor.BackColor, 10) :
					cRampColor.CalculateRampColors(pctEndColor.BackColor, pctIniColor.BackColor, 10);
			}
			else
			{
				// The list is bound to cRampColor objects, so SelectedItem can be cast directly;
				// binding a different element type would make this cast throw.
				cRampColor oRampColor = (cRampColor)this.lstThSchemas.SelectedItem;
				// Presets handle inversion inside GetRampColors, which receives the current check
				// state. A null item, when nothing is selected, gives a null list.
				oRampColors = oRampColor != null ? oRampColor.GetRampColors(this.chkInvertColors.Checked) : null;
			}
			
			// A null list skips drawing altogether.
			if (oRampColors != null)
			{
				// Height of one stripe in pixels, kept as a fraction. For example, a
				// 100-pixel-high box and a 13-colour preset give dRatio = 100 / 13 ≈ 7.69. An
				// empty list makes dRatio infinite, but then the loop body never runs, so nothing
				// throws.
				double dRatio = (double)pctPicture.Height / (double)oRampColors.GetLength(0);
				// GetLength(0) is the element count of this one-dimensional array; n is read once
				// when the loop starts.
				for (int i=0, n=oRampColors.GetLength(0); i<n; i++)
				{
					// Each stripe starts at i * dRatio - 0.9 truncated to int and is dRatio + 1
					// pixels tall, truncated, so neighbouring stripes meet or overlap and
					// truncation leaves no blank rows between them. With dRatio ≈ 7.69: i = 0
					// gives y 0 (-0.9 truncates toward zero), covering rows 0 to 7; i = 1 gives y
					// 6, so it overlaps two rows; i = 2 gives y 14, right after stripe 1 ends at
					// row 13. RgbToArgb turns the packed int into the Color the brush needs.
					e.Graphics.FillRectangle(new SolidBrush(ClassHelper.RgbToArgb(oRampColors[i])),
						0, (int)(i * dRatio - 0.9), pctPicture.Width, (float)(long)(dRatio + 1));
				}
			}
		}

		/// <summary>
		/// Returns the ramp the user has chosen, built by the same rules as the preview. For the
		/// custom slot, every call creates a new cRampColor with the id and Name of array element 0
		/// (id -1) and the colours calculated from the swatches, so callers can recognise a custom
		/// ramp by that id.
		/// </summary>
		public cRampColor GetSelectedRampColor()
		{
            // Remains null only when no branch below assigns an object.
            cRampColor oRampColors = null;
            // Same test as in pctPicture_Paint: index 0 means custom mode.
            if (this.lstThSchemas.SelectedIndex == 0)
			{
				// Must match the calculation in pctPicture_Paint, including the endpoint swap for
				// inversion and the argument 10, or the returned ramp would differ from the one on
				// screen.
				int[] oColors = !chkInvertColors.Checked ? cRampColor.CalculateRampColors(pctIniColor.BackColor, pctEndColor.BackColor, 10) :
					cRampColor.CalculateRampColors(pctEndColor.BackColor, pctIniColor.BackColor, 10);
                // Reads id and Name from the shared element instead of repeating them, so the
                // custom ramp keeps whatever name ResourceHelper gave entry 0.
                oRampColors = new cRampColor(ms_oDefaultRampColors[0].id, ms_oDefaultRampColors[0].Name, oColors);
			}
			else
			{
                // Without inversion, a preset is returned as the shared element of
                // ms_oDefaultRampColors, not a copy, so any state a caller changes on it is seen by
                // every panel. When inverted, a new object with the same id and Name is returned.
                // When nothing is selected, SelectedItem is null and so is the result.
                oRampColors = (cRampColor)this.lstThSchemas.SelectedItem;
                // The null test comes first so that && stops before id, Name or GetRampColors is
                // read from a missing selection.
                if (oRampColors != null && this.chkInvertColors.Checked)
                    oRampColors = new cRampColor(oRampColors.id, oRampColors.Name, oRampColors.GetRampColors(true));
			}
            // The result is null only when nothing is selected; in custom mode a new object is
            // always returned.
            return oRampColors;
		}
	}
}
