/*
 * Stateless helpers for a WinForms program: placing and sizing controls, clearing grid selections,
 * checking fonts, hashing text, picking image formats, parsing numbers and colours from text, and
 * reading or writing single bits of a 64-bit field. Most of the file is pairs of enum-to-string
 * and string-to-enum converters, presumably used to save and load settings as text. These
 * converters match strings exactly, so case matters, and unknown input falls back to a fixed
 * default instead of throwing; many of them also write a Debug line when they do. No state is
 * shared between methods. ColorFromStringARGB reuses IntFromString, and the three
 * GetBorderedControl methods share one inset formula, so they give matching results when used
 * together.
 */
using KnightProto;
using BelneNo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// All members are static, so callers use the class directly, and DoubleBuffered can be called
    /// in extension-method form on any DataGridView.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Centres FormToMove over MainForm using integer halves of both sizes. For example, a main
        /// form at (100,100) sized 800x600 and a child sized 200x100 gives X = 100 + 400 - 100 =
        /// 400 and Y = 100 + 300 - 50 = 350.
        /// </summary>
        public static void SetFormStartPosition(Form FormToMove, Form MainForm)
        {
            // Manual start position is required so the Location set below is used when the form is
            // shown, instead of being replaced by the default placement.
            FormToMove.StartPosition = FormStartPosition.Manual;
            // Point is a value type, so this is a copy; the shifted copy has to be written back to
            // FormToMove.Location at the end.
            Point FormLocation = MainForm.Location;
            FormLocation.X += (MainForm.Width / 2) - (FormToMove.Width / 2);
            FormLocation.Y += (MainForm.Height / 2) - (FormToMove.Height / 2);
            FormToMove.Location = FormLocation;
        }

        /// <summary>
        /// DoubleBuffered is a protected property of Control, so a DataGridView can only reach it
        /// from outside through reflection.
        /// </summary>
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            // Using the runtime type rather than typeof(DataGridView) means the property is also
            // found on derived grid classes.
            Type dgvType = dgv.GetType();
            // NonPublic together with Instance is needed because the property is not public;
            // without these flags GetProperty would not find it.
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }

        /// <summary>
        /// Clears cells first, then rows, then columns, so a grid with full-row or full-column
        /// selection ends with nothing selected.
        /// </summary>
        public static void DeselectAllCells(DataGridView Table)
        {
            // Deselect all selected cells, rows, and columns.
            foreach (DataGridViewCell SelectedCell in Table.SelectedCells)
            {
                SelectedCell.Selected = false;
            }
            foreach (DataGridViewRow SelectedRow in Table.SelectedRows)
            {
                SelectedRow.Selected = false;
            }
            foreach (DataGridViewColumn SelectedColumn in Table.SelectedColumns)
            {
                SelectedColumn.Selected = false;
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive against each installed family name. A new
        /// InstalledFontCollection is built on every call, so repeated checks each query the system
        /// again.
        /// </summary>
        public static bool IsFontInstalled(string FontName)
        {
            List<FontFamily> FamilyList = (new System.Drawing.Text.InstalledFontCollection()).Families.ToList();

            // List.Find returns null when no family matches, which turns into false here.
            return (FamilyList.Find(F => F.Name == FontName) != null);
        }

        /// <summary>
        /// Returns the MD5 digest as 32 uppercase hex characters, two for each of the 16 hash
        /// bytes.
        /// </summary>
        public static string CalculateMD5Hash(string input)
        {
            // Step 1: Create MD5 object.
            MD5 md5 = MD5.Create();
            // Step 2: Convert the input into a byte array.
            byte[] inputBytes = Encoding.ASCII.GetBytes(input);
            // Step 3: Hash out the byte array.
            byte[] hash = md5.ComputeHash(inputBytes);
            // Step 4: Convert the hash into a hex string.
            StringBuilder sb = new StringBuilder();
            // X2 pads each byte to two uppercase digits, so a byte of 10 becomes "0A" and the
            // string length stays fixed.
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            // And finish things off...
            return sb.ToString();
        }

        /// <summary>
        /// Maps a file name's extension to a GDI+ image format so images can be saved in the format
        /// their name implies.
        /// </summary>
        public static ImageFormat GetImageFormat(string FileName)
        {
            // GetExtension keeps the leading dot, which is why the cases below include it.
            string Extension = System.IO.Path.GetExtension(FileName);

            // A name with no extension, such as "snapshot", is saved as PNG.
            if (string.IsNullOrEmpty(Extension))
            {
                return ImageFormat.Png;
            }

            // Lowercasing makes the match case-insensitive, so "photo.JPEG" becomes ".jpeg" and
            // maps to Jpeg.
            switch (Extension.ToLower())
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".ico":
                    return ImageFormat.Icon;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".wmf":
                    return ImageFormat.Wmf;
                // Any other extension, for example ".webp", also falls back to PNG, the same
                // choice as a missing extension.
                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// Only the exact string "0" becomes "1"; every other input, including "1", "", " 0" or
        /// "true", becomes "0".
        /// </summary>
        public static string ToggleBinaryValue(string Input)
        {
            if (Input == "0")
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Returns 1 when bit BitIndex of the u64 field is set and 0 otherwise. For example, with
        /// u64 = 5 (binary 101), index 2 gives 1 and index 1 gives 0.
        /// </summary>
        public static int GetBitValue(Union_Generic u, int BitIndex)
        {
            // For a ulong, C# uses only the low six bits of the shift count, so indices are
            // meaningful from 0 to 63; an index of 64 behaves like 0.
            ulong BitMask = 1UL << BitIndex;

            return ((u.u64 & BitMask) == 0UL) ? 0 : 1;
        }

        /// <summary>
        /// The value is passed by ref so the update to u.u64 is written back to the caller's
        /// variable.
        /// </summary>
        public static void SetBitValue(ref Union_Generic u, int BitIndex, int BitValue)
        {
            ulong BitMask = 1UL << BitIndex;

            // Any non-zero BitValue sets the bit, and only 0 clears it. For example, u64 = 5 with
            // index 1 and value 1 gives 7, while index 0 and value 0 gives 4.
            u.u64 = (BitValue == 0) ? (u.u64 & ~BitMask) : (u.u64 | BitMask);
        }

        /// <summary>
        /// Removes only the space character; tabs and other whitespace stay.
        /// </summary>
        public static string RemoveSpaces(string Input)
        {
            return Input.Replace(" ", "");
        }

        /// <summary>
        /// Trims only trailing spaces; leading spaces and trailing tabs or newlines are kept.
        /// </summary>
        public static string RemoveExcessSpacesAtEndOfString(string Input)
        {
            return Input.TrimEnd(' ');
        }

        /// <summary>
        /// Uses -1 as the failure value, so a caller cannot tell a real "-1" apart from text that
        /// failed to parse.
        /// </summary>
        public static int IntFromString(string Input)
        {
            int Output;

            // int.TryParse uses the current culture and returns false for null, empty text or
            // values outside the Int32 range.
            if (!int.TryParse(Input, out Output))
            {
                // An empty string is treated as expected blank input and fails silently; any other
                // failure, null included, writes a Debug line.
                if (Input != "")
                {
                    Debug.WriteLine("IntFromString: Failed to parse.");
                }
                return -1;
            }
            else
            {
                return Output;
            }
        }

        /// <summary>
        /// Works like IntFromString, with -1.0f as the failure value.
        /// </summary>
        public static float FloatFromString(string Input)
        {
            float Output;

            // float.TryParse uses the current culture, so the decimal separator it accepts depends
            // on the machine's regional settings.
            if (!float.TryParse(Input, out Output))
            {
                if (Input != "")
                {
                    Debug.WriteLine("FloatFromString: Failed to parse.");
                }
                // As with the integer version, a genuine "-1" and a parse failure give the same
                // result.
                return -1.0f;
            }
            else
            {
                return Output;
            }
        }

        /// <summary>
        /// Reads the signed decimal integer that StringARGBFromColor writes. Text that cannot be
        /// parsed becomes -1, which as ARGB has every bit set and gives opaque white.
        /// </summary>
        public static Color ColorFromStringARGB(string ARGB)
        {
            return Color.FromArgb(Utilities.IntFromString(ARGB));
        }

        /// <summary>
        /// ToArgb packs alpha, red, green and blue into one signed int, so opaque colours come out
        /// negative; Color.Red, for example, becomes "-65536".
        /// </summary>
        public static string StringARGBFromColor(Color Color)
        {
            return Color.ToArgb().ToString();
        }

        /// <summary>
        /// A one-to-one mapping between the program's Alignment and the WinForms ContentAlignment
        /// with the same name.
        /// </summary>
        public static ContentAlignment ContentAlignmentFromAlignment(Alignment AlignmentInput)
        {
            switch (AlignmentInput)
            {
                case Alignment.TopLeft:
                    return ContentAlignment.TopLeft;
                case Alignment.TopCenter:
                    return ContentAlignment.TopCenter;
                case Alignment.TopRight:
                    return ContentAlignment.TopRight;
                case Alignment.MiddleLeft:
                    return ContentAlignment.MiddleLeft;
                case Alignment.MiddleCenter:
                    return ContentAlignment.MiddleCenter;
                case Alignment.MiddleRight:
                    return ContentAlignment.MiddleRight;
                case Alignment.BottomLeft:
                    return ContentAlignment.BottomLeft;
                case Alignment.BottomCenter:
                    return ContentAlignment.BottomCenter;
                case Alignment.BottomRight:
                    return ContentAlignment.BottomRight;
                // Any value outside the nine named cases falls back to TopLeft.
                default:
                    return ContentAlignment.TopLeft;
            }
        }

        /// <summary>
        /// Keeps only the horizontal part of the alignment; for example, TopRight, MiddleRight and
        /// BottomRight all give Right.
        /// </summary>
        public static HorizontalAlignment HorizontalAlignmentFromAlignment(Alignment AlignmentInput)
        {
            switch (AlignmentInput)
            {
                case Alignment.TopLeft:
                case Alignment.MiddleLeft:
                case Alignment.BottomLeft:
                    return HorizontalAlignment.Left;
                case Alignment.TopCenter:
                case Alignment.MiddleCenter:
                case Alignment.BottomCenter:
                    return HorizontalAlignment.Center;
                case Alignment.TopRight:
                case Alignment.MiddleRight:
                case Alignment.BottomRight:
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Width left for a control inside a container after removing Padding plus BorderThickness
        /// on both sides. For example, width 100 with border 1 and padding 4 gives 100 - 10 = 90.
        /// </summary>
        public static int GetBorderedControlWidth(int ContainerWidth, int BorderThickness, int Padding)
        {
            if (ContainerWidth > 2 * (Padding + BorderThickness))
            {
                return ContainerWidth - (2 * (Padding + BorderThickness));
            }
            else if (ContainerWidth - (2 * (Padding + BorderThickness)) > 0)
            {
                return ContainerWidth - (2 * (Padding + BorderThickness));
            }
            else
            {
                // A container no wider than the two insets gives 0, never a negative width; width
                // 10 or 8 with the same border and padding both return 0.
                return 0;
            }
        }

        /// <summary>
        /// Keeps the control's target height when it fits inside the insets, otherwise shrinks it
        /// to the space available. With border 1 and padding 4 (10 in total) and a target of 20:
        /// container 40 gives 20, container 30 gives 20, container 25 gives 15, and container 10
        /// gives 0.
        /// </summary>
        public static int GetBorderedControlHeight(int ContainerHeight, int ControlTargetHeight, int BorderThickness, int Padding)
        {
            // The comparison is strict, so a container of exactly target plus insets falls to the
            // next branch, which computes the same value.
            if (ContainerHeight > (ControlTargetHeight + 2 * (Padding + BorderThickness)))
            {
                return ControlTargetHeight;
            }
            else if ((ContainerHeight - 2 * (Padding + BorderThickness)) > 0)
            {
                // The control is squeezed to the inner height because the target height no longer
                // fits.
                return ContainerHeight - (2 * (Padding + BorderThickness));
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Top-left corner for a control placed inside a bordered container. X is always the left
        /// inset; the horizontal part of the alignment does not change it.
        /// </summary>
        public static Point GetBorderedControlLocation(Point ContainerLocation, int ContainerHeight, int ControlHeight, Alignment ControlAlignment, int BorderThickness, int Padding)
        {
            // Both coordinates start one inset (Padding + BorderThickness) in from the container's
            // top-left corner.
            int NewX = ContainerLocation.X + (Padding + BorderThickness);
            int NewY = ContainerLocation.Y + (Padding + BorderThickness);

            // Top rows and unknown values keep Y at the top inset; only the middle and bottom rows
            // move it down.
            switch (ControlAlignment)
            {
                case Alignment.MiddleLeft:
                case Alignment.MiddleCenter:
                case Alignment.MiddleRight:
                    // Adds half the free vertical space, rounded down by integer division. For
                    // example, with the container at Y 0, height 40, control 20 and an inset of 5,
                    // the free space is 40 - 20 - 10 = 10, so Y = 5 + 5 = 10.
                    NewY += ((ContainerHeight - ControlHeight - (2 * (Padding + BorderThickness))) / 2);
                    break;
                case Alignment.BottomLeft:
                case Alignment.BottomCenter:
                case Alignment.BottomRight:
                    // Adds all of the free space; with the same numbers Y = 5 + 10 = 15. If the
                    // control is taller than the inner area, the free space is negative and Y
                    // moves above the top inset.
                    NewY += (ContainerHeight - ControlHeight - (2 * (Padding + BorderThickness)));
                    break;
            }

            return new Point(NewX, NewY);
        }

        /// <summary>
        /// Writes the enum member's name as text; AlignmentFromString reads these exact strings
        /// back, so the two round-trip.
        /// </summary>
        public static string StringFromAlignment(Alignment AlignmentInput)
        {
            switch (AlignmentInput)
            {
                case Alignment.TopLeft:
                    return "TopLeft";
                case Alignment.TopCenter:
                    return "TopCenter";
                case Alignment.TopRight:
                    return "TopRight";
                case Alignment.MiddleLeft:
                    return "MiddleLeft";
                case Alignment.MiddleCenter:
                    return "MiddleCenter";
                case Alignment.MiddleRight:
                    return "MiddleRight";
                case Alignment.BottomLeft:
                    return "BottomLeft";
                case Alignment.BottomCenter:
                    return "BottomCenter";
                case Alignment.BottomRight:
                    return "BottomRight";
                default:
                    return "TopLeft";
            }
        }

        /// <summary>
        /// Case-sensitive, so "topleft" is not recognised.
        /// </summary>
        public static Alignment AlignmentFromString(string AlignmentInput)
        {
            switch (AlignmentInput)
            {
                case "TopLeft":
                    return Alignment.TopLeft;
                case "TopCenter":
                    return Alignment.TopCenter;
                case "TopRight":
                    return Alignment.TopRight;
                case "MiddleLeft":
                    return Alignment.MiddleLeft;
                case "MiddleCenter":
                    return Alignment.MiddleCenter;
                case "MiddleRight":
                    return Alignment.MiddleRight;
                case "BottomLeft":
                    return Alignment.BottomLeft;
                case "BottomCenter":
                    return Alignment.BottomCenter;
                case "BottomRight":
                    return Alignment.BottomRight;
                // Unknown text falls back to TopLeft silently, with no Debug line, unlike the
                // converters further down.
                default:
                    return Alignment.TopLeft;
            }
        }

        /// <summary>
        /// Round-trips with BorderStyleFromString; any value outside the seven listed members is
        /// written as "Default".
        /// </summary>
        public static string StringFromBorderStyle(BorderStyle Style)
        {
            switch (Style)
            {
                case BorderStyle.Default:
                    return "Default";
                case BorderStyle.None:
                    return "None";
                case BorderStyle.Dotted:
                    return "Dotted";
                case BorderStyle.Dashed:
                    return "Dashed";
                case BorderStyle.Solid:
                    return "Solid";
                case BorderStyle.Inset:
                    return "Inset";
                case BorderStyle.Outset:
                    return "Outset";
                default:
                    return "Default";
            }
        }

        /// <summary>
        /// Unknown or differently cased text gives BorderStyle.Default.
        /// </summary>
        public static BorderStyle BorderStyleFromString(string Style)
        {
            switch (Style)
            {
                case "Default":
                    return BorderStyle.Default;
                case "None":
                    return BorderStyle.None;
                case "Dotted":
                    return BorderStyle.Dotted;
                case "Dashed":
                    return BorderStyle.Dashed;
                case "Solid":
                    return BorderStyle.Solid;
                case "Inset":
                    return BorderStyle.Inset;
                case "Outset":
                    return BorderStyle.Outset;
                default:
                    return BorderStyle.Default;
            }
        }

        /// <summary>
        /// Converts the program's border style to the style WinForms uses to draw button-like
        /// borders.
        /// </summary>
        public static ButtonBorderStyle ButtonBorderStyleFromBorderStyle(BorderStyle Style)
        {
            switch (Style)
            {
                // Default and None both map to ButtonBorderStyle.None, so the drawing code treats
                // a Default border as no border.
                case BorderStyle.Default:
                case BorderStyle.None:
                    return ButtonBorderStyle.None;
                case BorderStyle.Dotted:
                    return ButtonBorderStyle.Dotted;
                case BorderStyle.Dashed:
                    return ButtonBorderStyle.Dashed;
                case BorderStyle.Solid:
                    return ButtonBorderStyle.Solid;
                case BorderStyle.Inset:
                    return ButtonBorderStyle.Inset;
                case BorderStyle.Outset:
                    return ButtonBorderStyle.Outset;
                default:
                    return ButtonBorderStyle.None;
            }
        }

        /// <summary>
        /// Turns a version member into dotted text such as "2.1.2". This file has no reverse
        /// converter for this enum.
        /// </summary>
        public static string StringFromSoftwareVersion(SoftwareVersion Input)
        {
            switch (Input)
            {
                case SoftwareVersion.V2_0_0:
                    return "2.0.0";
                case SoftwareVersion.V2_0_1:
                    return "2.0.1";
                case SoftwareVersion.V2_1_0:
                    return "2.1.0";
                case SoftwareVersion.V2_1_1:
                    return "2.1.1";
                case SoftwareVersion.V2_1_2:
                    return "2.1.2";
                case SoftwareVersion.V2_2_0:
                    return "2.2.0";
                case SoftwareVersion.V2_2_1:
                    return "2.2.1";
                case SoftwareVersion.V2_3_0:
                    return "2.3.0";
                case SoftwareVersion.V2_4_0:
                    return "2.4.0";
                case SoftwareVersion.V2_4_1:
                    return "2.4.1";
                // Unlisted members give "Undefined" and a Debug line.
                default:
                    Debug.WriteLine("StringFromSoftwareVersion: Invalid input. Default value assigned.");
                    return "Undefined";
            }
        }

        /// <summary>
        /// Round-trips with KSPVersionFromString for the six listed versions.
        /// </summary>
        public static string StringFromKSPVersion(KSPVersion Input)
        {
            switch (Input)
            {
                case KSPVersion.V1_0:
                    return "1.0";
                case KSPVersion.V2_0:
                    return "2.0";
                case KSPVersion.V2_1:
                    return "2.1";
                case KSPVersion.V2_2:
                    return "2.2";
                case KSPVersion.V2_3:
                    return "2.3";
                case KSPVersion.V2_4:
                    return "2.4";
                default:
                    Debug.WriteLine("StringFromKSPVersion: Invalid input. Default value assigned.");
                    return "Undefined";
            }
        }

        /// <summary>
        /// Needs exact text such as "2.3"; "2.30" or "v2.3" are not recognised.
        /// </summary>
        public static KSPVersion KSPVersionFromString(string Input)
        {
            switch (Input)
            {
                case "1.0":
                    return KSPVersion.V1_0;
                case "2.0":
                    return KSPVersion.V2_0;
                case "2.1":
                    return KSPVersion.V2_1;
                case "2.2":
                    return KSPVersion.V2_2;
                case "2.3":
                    return KSPVersion.V2_3;
                case "2.4":
                    return KSPVersion.V2_4;
                default:
                    Debug.WriteLine("KSPVersionFromString: Invalid input. Default value assigned.");
                    // Unrecognised text gives KSPVersion.Unsupported rather than one of the real
                    // versions.
                    return KSPVersion.Unsupported;
            }
        }

        /// <summary>
        /// Round-trips with AccessLevelFromString; any unlisted member is written as "Knight".
        /// </summary>
        public static string StringFromAccessLevel(AccessLevel Input)
        {
            switch (Input)
            {
                case AccessLevel.Knight:
                    return "Knight";
                case AccessLevel.Advanced:
                    return "Advanced";
                case AccessLevel.Basic:
                    return "Basic";
                default:
                    Debug.WriteLine("StringFromAccessLevel: Invalid input. Default value assigned.");
                    return "Knight";
            }
        }

        /// <summary>
        /// Unknown text, such as a lowercase "basic", becomes Knight and writes a Debug line.
        /// </summary>
        public static AccessLevel AccessLevelFromString(string Input)
        {
            switch (Input)
            {
                case "Knight":
                    return AccessLevel.Knight;
                case "Advanced":
                    return AccessLevel.Advanced;
                case "Basic":
                    return AccessLevel.Basic;
                default:
                    Debug.WriteLine("AccessLevelFromString: Invalid input. Default value assigned.");
                    return AccessLevel.Knight;
            }
        }

        /// <summary>
        /// Maps an access level saved under a given KSPVersion to the level used now.
        /// </summary>
        public static AccessLevel AccessLevelConversionFromKSPVersion(AccessLevel AccessLevelToConvert, KSPVersion VersionOfSourceKSP)
        {
            switch (VersionOfSourceKSP)
            {
                // For versions 1.0 and 2.0, Advanced is lowered to Basic; for example, Advanced
                // from version 2.0 returns Basic. Knight and Basic stay unchanged.
                case KSPVersion.V1_0:
                case KSPVersion.V2_0:
                    switch (AccessLevelToConvert)
                    {
                        case AccessLevel.Knight:
                            return AccessLevel.Knight;
                        case AccessLevel.Advanced:
                            return AccessLevel.Basic;
                        case AccessLevel.Basic:
                            return AccessLevel.Basic;
                        default:
                            return AccessLevel.Knight;
                    }
                // From version 2.1 through 2.4 every listed level is returned unchanged.
                case KSPVersion.V2_1:
                case KSPVersion.V2_2:
                case KSPVersion.V2_3:
                case KSPVersion.V2_4:
                    switch (AccessLevelToConvert)
                    {
                        case AccessLevel.Knight:
                            return AccessLevel.Knight;
                        case AccessLevel.Advanced:
                            return AccessLevel.Advanced;
                        case AccessLevel.Basic:
                            return AccessLevel.Basic;
                        default:
                            return AccessLevel.Knight;
                    }
                // An unlisted version, for example Unsupported, always gives Knight, whatever
                // level was passed in.
                default:
                    return AccessLevel.Knight;
            }
        }

        /// <summary>
        /// Writes the same "StandardPageContainer" and "HMIPageContainer" strings that
        /// StringFromWorkspaceNodeType uses for the matching node types.
        /// </summary>
        public static string StringFromCustomPageContainerType(CustomPageContainerType Input)
        {
            switch (Input)
            {
                case CustomPageContainerType.Standard:
                    return "StandardPageContainer";
                case CustomPageContainerType.HMI:
                    return "HMIPageContainer";
                default:
                    Debug.WriteLine("StringFromCustomPageContainerType: Invalid input. Default value assigned.");
                    return "StandardPageContainer";
            }
        }
        /// <summary>
        /// Unknown text falls back to Standard and writes a Debug line.
        /// </summary>
        public static CustomPageContainerType CustomPageContainerTypeFromString(string Input)
        {
            switch (Input)
            {
                case "StandardPageContainer":
                    return CustomPageContainerType.Standard;
                case "HMIPageContainer":
                    return CustomPageContainerType.HMI;
                default:
                    Debug.WriteLine("CustomPageContainerTypeFromString: Invalid input. Default value assigned.");
                    return CustomPageContainerType.Standard;
            }
        }

        /// <summary>
        /// Round-trips with DataStructureTypeFromString; unlisted members give "Array".
        /// </summary>
        public static string StringFromDataStructureType(DataStructureType Input)
        {
            switch (Input)
            {
                case DataStructureType.Array:
                    return "Array";
                case DataStructureType.Collection:
                    return "Collection";
                default:
                    Debug.WriteLine("StringFromDataStructureType: Invalid input. Default value assigned.");
                    return "Array";
            }
        }

        /// <summary>
        /// Unknown text gives Array and writes a Debug line.
        /// </summary>
        public static DataStructureType DataStructureTypeFromString(string Input)
        {
            switch (Input)
            {
                case "Array":
                    return DataStructureType.Array;
                case "Collection":
                    return DataStructureType.Collection;
                default:
                    Debug.WriteLine("DataStructureTypeFromString: Invalid input. Default value assigned.");
                    return DataStructureType.Array;
            }
        }

        /// <summary>
        /// Every protocol of KnightProto uses the plain .NET-style names (no part implements CoE,
        /// whose own names, such as "DINT", DataTypeFromString still reads).
        /// </summary>
        public static string StringFromDataType(DataType input, Protocols protocol)
        {
            // The switch has only a default branch, so the protocol argument never changes the
            // result.
            switch (protocol)
            {
                default:
                    // Each name written here is one that DataTypeFromString accepts, so saved
                    // types load back unchanged.
                    switch (input)
                    {
                        case DataType.Double:
                            return "Double";
                        case DataType.Float:
                            return "Float";
                        case DataType.Int64:
                            return "Int64";
                        case DataType.Int32:
                            return "Int32";
                        case DataType.Int16:
                            return "Int16";
                        case DataType.Int8:
                            return "Int8";
                        case DataType.Bool:
                            return "Bool";
                        default:
                            Debug.WriteLine("StringFromDataType: Invalid input. Default value assigned.");
                            return "Double";
                    }
            }
        }

        /// <summary>
        /// Accepts both the .NET-style names and the upper-case alternative names; both spellings
        /// of a pair give the same DataType.
        /// </summary>
        public static DataType DataTypeFromString(string input)
        {
            switch (input)
            {
                case "Double":
                case "LREAL":
                    return DataType.Double;
                case "Float":
                case "REAL":
                    return DataType.Float;
                case "Int64":
                case "LINT":
                    return DataType.Int64;
                case "Int32":
                case "DINT":
                    return DataType.Int32;
                case "Int16":
                case "INT":
                    return DataType.Int16;
                case "Int8":
                case "SINT":
                    return DataType.Int8;
                // Bool has a single accepted spelling.
                case "Bool":
                    return DataType.Bool;
                // Unknown text becomes Double and writes a Debug line.
                default:
                    Debug.WriteLine("DataTypeFromString: Invalid input. Default value assigned.");
                    return DataType.Double;
            }
        }

        /// <summary>
        /// Gives the CLR type used to hold values of each DataType.
        /// </summary>
        public static Type TypeFromDataType(DataType input)
        {
            switch (input)
            {
                case DataType.Double:
                    return typeof(double);
                case DataType.Float:
                    return typeof(float);
                case DataType.Int64:
                    return typeof(Int64);
                case DataType.Int32:
                    return typeof(Int32);
                case DataType.Int16:
                    return typeof(Int16);
                case DataType.Int8:
                    // Int8 maps to sbyte, the signed 8-bit type, not to byte.
                    return typeof(sbyte);
                case DataType.Bool:
                    return typeof(bool);
                default:
                    // Unknown input gives typeof(void) instead of throwing, so callers should
                    // check for it before creating or converting values.
                    return typeof(void);
            }
        }

        /// <summary>
        /// Every protocol of KnightProto supports all known data types. Keep this list and
        /// StringFromDataType's switch in step.
        /// </summary>
        public static List<DataType> GetSupportedDataTypes(Protocols protocol)
        {
            // Like StringFromDataType, only a default branch exists, so every protocol gets the
            // same list.
            switch (protocol)
            {
                default:
                    // Returns all known data types.
                    return new List<DataType>() { DataType.Double, DataType.Float, DataType.Int64, DataType.Int32, DataType.Int16, DataType.Int8, DataType.Bool };
            }
        }

        /// <summary>
        /// Round-trips with DataAccessLevelFromString; unlisted members are written as "RW".
        /// </summary>
        public static string StringFromDataAccessLevel(DataAccessLevel Input)
        {
            switch (Input)
            {
                case DataAccessLevel.RW:
                    return "RW";
                case DataAccessLevel.RO:
                    return "RO";
                default:
                    Debug.WriteLine("StringFromDataAccessLevel: Invalid input. Default value assigned.");
                    return "RW";
            }
        }

        /// <summary>
        /// Matching is exact; unknown text gives RW and writes a Debug line.
        /// </summary>
        public static DataAccessLevel DataAccessLevelFromString(string Input)
        {
            switch (Input)
            {
                case "RW":
                // "R/W" is read as RW, but StringFromDataAccessLevel always writes it back as
                // "RW", so the text form changes after a save and reload.
                case "R/W":
                    return DataAccessLevel.RW;
                case "RO":
                    return DataAccessLevel.RO;
                default:
                    Debug.WriteLine("DataAccessLevelFromString: Invalid input. Default value assigned.");
                    return DataAccessLevel.RW;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller can change it without affecting later calls.
        /// </summary>
        public static List<DataAccessLevel> GetAllDataAccessLevels()
        {
            return new List<DataAccessLevel>() { DataAccessLevel.RW, DataAccessLevel.RO };
        }

        /// <summary>
        /// Round-trips with DataInputStyleFromString; unlisted members give "Numeric".
        /// </summary>
        public static string StringFromDataInputStyle(DataInputStyle Input)
        {
            switch (Input)
            {
                case DataInputStyle.Numeric:
                    return "Numeric";
                case DataInputStyle.Toggle:
                    return "Toggle";
                default:
                    Debug.WriteLine("StringFromDataInputStyle: Invalid input. Default value assigned.");
                    return "Numeric";
            }
        }

        /// <summary>
        /// Unknown text gives Numeric and writes a Debug line.
        /// </summary>
        public static DataInputStyle DataInputStyleFromString(string Input)
        {
            switch (Input)
            {
                case "Numeric":
                    return DataInputStyle.Numeric;
                case "Toggle":
                    return DataInputStyle.Toggle;
                default:
                    Debug.WriteLine("DataInputStyleFromString: Invalid input. Default value assigned.");
                    return DataInputStyle.Numeric;
            }
        }

        /// <summary>
        /// Returns a new list each time, in the order Numeric, Toggle.
        /// </summary>
        public static List<DataInputStyle> GetAllDataInputStyles()
        {
            return new List<DataInputStyle>() { DataInputStyle.Numeric, DataInputStyle.Toggle };
        }

        /// <summary>
        /// Writes node kinds as text; unlisted members become "Undefined" and write a Debug line.
        /// </summary>
        public static string StringFromWorkspaceNodeType(WorkspaceNodeType Input)
        {
            switch (Input)
            {
                case WorkspaceNodeType.Device:
                    return "Device";
                case WorkspaceNodeType.StandardPageContainer:
                    return "StandardPageContainer";
                case WorkspaceNodeType.HMIPageContainer:
                    return "HMIPageContainer";
                case WorkspaceNodeType.CustomPage:
                    return "CustomPage";
                case WorkspaceNodeType.DataStructureContainer:
                    return "DataStructureContainer";
                case WorkspaceNodeType.DataStructure:
                    return "DataStructure";
                case WorkspaceNodeType.QuickView:
                    return "QuickView";
                case WorkspaceNodeType.DataTrace:
                    return "DataTrace";
                default:
                    Debug.WriteLine("StringFromWorkspaceNodeType: Invalid input. Default value assigned.");
                    return "Undefined";
            }
        }

        /// <summary>
        /// Reads the strings StringFromWorkspaceNodeType writes.
        /// </summary>
        public static WorkspaceNodeType WorkspaceNodeTypeFromString(string Input)
        {
            switch (Input)
            {
                case "Device":
                    return WorkspaceNodeType.Device;
                case "StandardPageContainer":
                    return WorkspaceNodeType.StandardPageContainer;
                case "HMIPageContainer":
                    return WorkspaceNodeType.HMIPageContainer;
                case "CustomPage":
                    return WorkspaceNodeType.CustomPage;
                case "DataStructureContainer":
                    return WorkspaceNodeType.DataStructureContainer;
                case "DataStructure":
                    return WorkspaceNodeType.DataStructure;
                case "QuickView":
                    return WorkspaceNodeType.QuickView;
                case "DataTrace":
                    return WorkspaceNodeType.DataTrace;
                // Text that does not match, including the "Undefined" the writer produces, gives
                // WorkspaceNodeType.Undefined.
                default:
                    Debug.WriteLine("WorkspaceNodeTypeFromString: Invalid input. Default value assigned.");
                    return WorkspaceNodeType.Undefined;
            }
        }

        /// <summary>
        /// Unlike most converters here, unknown input writes no Debug line before returning
        /// "Undefined".
        /// </summary>
        public static string StringFromShiftGroupType(ShiftGroupType GroupType)
        {
            switch (GroupType)
            {
                case ShiftGroupType.Location:
                    return "Location";
                case ShiftGroupType.Size:
                    return "Size";
                default:
                    return "Undefined";
            }
        }

        /// <summary>
        /// Maps each axis to its one-letter name; unknown axes give "Undefined" silently.
        /// </summary>
        public static string StringFromShiftAxis(ShiftAxis Axis)
        {
            switch (Axis)
            {
                case ShiftAxis.X:
                    return "X";
                case ShiftAxis.Y:
                    return "Y";
                case ShiftAxis.W:
                    return "W";
                case ShiftAxis.H:
                    return "H";
                default:
                    return "Undefined";
            }
        }

        /// <summary>
        /// Round-trips with ControlTypeFromString for the nine listed control kinds.
        /// </summary>
        public static string StringFromControlType(ControlType Input)
        {
            switch (Input)
            {
                case ControlType.Label:
                    return "Label";
                case ControlType.Indicator:
                    return "Indicator";
                case ControlType.Button:
                    return "Button";
                case ControlType.TextBox:
                    return "TextBox";
                case ControlType.Grid:
                    return "Grid";
                case ControlType.ConnectButton:
                    return "ConnectButton";
                case ControlType.CommitButton:
                    return "CommitButton";
                case ControlType.RevertButton:
                    return "RevertButton";
                case ControlType.NavigationButton:
                    return "NavigationButton";
                default:
                    Debug.WriteLine("StringFromControlType: Invalid input. Default value assigned.");
                    return "Undefined";
            }
        }

        /// <summary>
        /// Unknown text gives ControlType.Undefined and writes a Debug line.
        /// </summary>
        public static ControlType ControlTypeFromString(string Input)
        {
            switch (Input)
            {
                case "Label":
                    return ControlType.Label;
                case "Indicator":
                    return ControlType.Indicator;
                case "Button":
                    return ControlType.Button;
                case "TextBox":
                    return ControlType.TextBox;
                case "Grid":
                    return ControlType.Grid;
                case "ConnectButton":
                    return ControlType.ConnectButton;
                case "CommitButton":
                    return ControlType.CommitButton;
                case "RevertButton":
                    return ControlType.RevertButton;
                case "NavigationButton":
                    return ControlType.NavigationButton;
                default:
                    Debug.WriteLine("ControlTypeFromString: Invalid input. Default value assigned.");
                    return ControlType.Undefined;
            }
        }

        /// <summary>
        /// Gives the short tag for each user-environment input, for example "DC" for
        /// DeviceConnected.
        /// </summary>
        public static string GetUserEnvironmentInputTag(UserEnvironmentInput UserEnvironmentStateInput)
        {
            switch (UserEnvironmentStateInput)
            {
                case UserEnvironmentInput.KnightUserLevelActive:
                    return "KUL";
                case UserEnvironmentInput.AdvancedUserLevelActive:
                    return "AUL";
                case UserEnvironmentInput.BasicUserLevelActive:
                    return "BUL";
                case UserEnvironmentInput.ButtonPressed:
                    return "BP";
                case UserEnvironmentInput.ManualTextboxInput:
                    return "MT";
                case UserEnvironmentInput.GridHitX:
                    return "GHX";
                case UserEnvironmentInput.GridHitY:
                    return "GHY";
                case UserEnvironmentInput.DeviceConnected:
                    return "DC";
                case UserEnvironmentInput.DataLinksInitialized:
                    return "DLI";
                case UserEnvironmentInput.UncommittedDownloads:
                    return "UD";
                case UserEnvironmentInput.TimerCount:
                    return "TC";
                // An unknown input returns a readable sentence instead of a tag; it is the same
                // text GetUserEnvironmentInputTagDescription returns.
                default:
                    return "Undefined user-environment state input";
            }
        }

        /// <summary>
        /// Joins a function name and an input name into call syntax; for example, "F" and "DC" give
        /// "F(DC)".
        /// </summary>
        public static string GetFunctionExpression(string FunctionName, string InputName)
        {
            return FunctionName + "(" + InputName + ")";
        }

        /// <summary>
        /// Gives a readable label for the same inputs GetUserEnvironmentInputTag covers, one case
        /// for each tag, so the two switches must list the same members.
        /// </summary>
        public static string GetUserEnvironmentInputTagDescription(UserEnvironmentInput UserEnvironmentStateInput)
        {
            switch (UserEnvironmentStateInput)
            {
                case UserEnvironmentInput.KnightUserLevelActive:
                    return "Knight User Level Active";
                case UserEnvironmentInput.AdvancedUserLevelActive:
                    return "Advanced User Level Active";
                case UserEnvironmentInput.BasicUserLevelActive:
                    return "Basic User Level Active";
                case UserEnvironmentInput.ButtonPressed:
                    return "Button Pressed";
                case UserEnvironmentInput.ManualTextboxInput:
                    return "Manual Textbox Input";
                case UserEnvironmentInput.GridHitX:
                    return "Grid Hit X-Coordinate (0->1, Left->Right)";
                case UserEnvironmentInput.GridHitY:
                    return "Grid Hit Y-Coordinate (0->1, Top->Bottom)";
                case UserEnvironmentInput.DeviceConnected:
                    return "Device Connected";
                case UserEnvironmentInput.DataLinksInitialized:
                    return "Data Links Initialized";
                case UserEnvironmentInput.UncommittedDownloads:
                    return "Uncommitted Downloads";
                case UserEnvironmentInput.TimerCount:
                    return "Timer Count";
                // Same fallback text as GetUserEnvironmentInputTag, so both methods return the
                // same sentence for an unknown input.
                default:
                    return "Undefined user-environment state input";
            }
        }
    }
}
