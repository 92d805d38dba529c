/*
 * Models one visual state of a custom page element and the display attributes that state applies,
 * and reads and writes both from a single XML element. A state holds a name and a condition
 * expression, and it owns a CustomPageElementAttributeSet built from the same parent element.
 * Loading and saving a state hand that same XML element down to the attribute set, so state fields
 * and attribute fields sit side by side on one element. The attribute set's Type setter switches
 * groups of Has... flags on or off. Those flags then decide which attributes are loaded, saved and
 * listed as data links, so the type must be set before any load.
 */
using BelneNo;
using klibXMLAgent;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelteRel
{
    /// <summary>
    /// One condition and appearance pair of a parent element; its position in the parent's States
    /// gives both its ID and its XML element name.
    /// </summary>
    public class CustomPageElementState
    {
        public CustomPageElement ParentElement = null;
        /// <summary>
        /// The position is looked up in the parent's States on every read, so it shifts when states
        /// are reordered or removed. It relies on this object being held in that collection.
        /// </summary>
        public int Number
        {
            get
            {
                return ParentElement.States.IndexOf(this);
            }
        }
        /// <summary>
        /// One-based label: the first state (Number 0) is "S1".
        /// </summary>
        public string StateID
        {
            get
            {
                return string.Format("S{0}", Number + 1);
            }
        }
        public string Name = "";
        /// <summary>
        /// Label shown for selection, e.g. "S2: Alarm" for the second state named Alarm, or just
        /// "S2" when Name is empty.
        /// </summary>
        public string SelectionID
        {
            get
            {
                return StateID + (!string.IsNullOrEmpty(Name) ? ": " + Name : "");
            }
        }
        /// <summary>
        /// Defaults to the literal text "true"; here it is only copied in and out as text.
        /// </summary>
        public string Expression = "true";
        public CustomPageElementAttributeSet AttributeSet;

        /// <summary>
        /// The attribute set gets the same parent element, so its initial Type and flags come from
        /// the parent's type.
        /// </summary>
        public CustomPageElementState(CustomPageElement ParentElement)
        {
            this.ParentElement = ParentElement;
            AttributeSet = new CustomPageElementAttributeSet(ParentElement);
        }

        /// <summary>
        /// Reads the name and expression from attributes on the given element, then lets the
        /// attribute set read its own attributes from that same element.
        /// </summary>
        public void LoadAttributesFromXML(XElement PageElementStateXML, KSPVersion Version, DeviceManager DeviceManager, ImageManager ImageManager)
        {
            Name = XMLAgent.GetAttribute(PageElementStateXML, "StateName");
            Expression = XMLAgent.GetAttribute(PageElementStateXML, "StateExpression");
            // Only V2_0 files are rewritten. Every occurrence of the advanced-user-level tag
            // becomes a parenthesised "advanced or basic" check, so with tags A and B an
            // expression "X and A" turns into "X and (A or B)".
            switch (Version)
            {
                case KSPVersion.V2_0:
                    Expression = Expression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.AdvancedUserLevelActive), "(" + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.AdvancedUserLevelActive) + " or " + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.BasicUserLevelActive) + ")");
                    break;
            }
            AttributeSet.LoadAttributesFromXML(PageElementStateXML, Version, DeviceManager, ImageManager);
        }

        /// <summary>
        /// The element name carries the one-based position, so the third state becomes
        /// &lt;State3&gt;. The set's attributes are flattened onto this same element, which matches
        /// what LoadAttributesFromXML reads.
        /// </summary>
        public XElement GenerateXML()
        {
            var XML = new XElement("State" + (Number + 1));

            XMLAgent.SetAttribute(XML, "StateName", Name);
            XMLAgent.SetAttribute(XML, "StateExpression", Expression);
            foreach (var Attribute in AttributeSet.GenerateXMLAttributes())
            {
                XMLAgent.SetAttribute(XML, Attribute.Name.ToString(), Attribute.Value);
            }

            return XML;
        }
    }

    /// <summary>
    /// Display and behaviour settings for one element state. Many fields only take part in loading,
    /// saving and data links when the matching Has... flag is on.
    /// </summary>
    public class CustomPageElementAttributeSet
    {
        public CustomPageElement ParentElement = null;
        /// <summary>
        /// Backing field for Type; assign through Type so the flags are recomputed.
        /// </summary>
        private ControlType ControlType;
        /// <summary>
        /// Setting the type resets and recomputes every Has... flag. Until a type is set, the flags
        /// keep their default of false.
        /// </summary>
        public ControlType Type
        {
            get
            {
                return ControlType;
            }
            set
            {
                ControlType = value;
                SetAttributeActivationFlags(ControlType);
            }
        }
        public int Width = 200;
        public int Height = 40;
        /// <summary>
        /// Created in the constructor; its inputs are always listed in InputDataLinks, whatever the
        /// type.
        /// </summary>
        public ShiftExpressionGroup SizeShift = null;
        /// <summary>
        /// Wraps the public Location_X field, so both names read and write the same value;
        /// LocationY does the same with Location_Y.
        /// </summary>
        public int LocationX
        {
            get
            {
                return Location_X;
            }
            set
            {
                Location_X = value;
            }
        }
        public int LocationY
        {
            get
            {
                return Location_Y;
            }
            set
            {
                Location_Y = value;
            }
        }
        public int Location_X = 0;
        public int Location_Y = 0;
        public ShiftExpressionGroup LocationShift = null;
        /// <summary>
        /// Turns the anchor point into the top-left corner of a box of the given size, according to
        /// Alignment. For example, anchor (100, 50) with BottomRight and a 40x20 box gives (60,
        /// 30). MiddleCenter with width 41 halves with integers, so X becomes 100 - 20 = 80. Left
        /// and Top cases leave their coordinate unchanged. The parameters shadow the Width and
        /// Height fields.
        /// </summary>
        public System.Drawing.Point GetAlignmentAdjustedLocation(int Width, int Height)
        {
            var Location = new System.Drawing.Point(LocationX, LocationY);

            //Align Horizontally
            switch (Alignment)
            {
                case Alignment.TopCenter:
                case Alignment.MiddleCenter:
                case Alignment.BottomCenter:
                    Location.X -= Width / 2;
                    break;
                case Alignment.TopRight:
                case Alignment.MiddleRight:
                case Alignment.BottomRight:
                    Location.X -= Width;
                    break;
            }

            //Align Vertically
            switch (Alignment)
            {
                case Alignment.TopLeft:
                case Alignment.TopCenter:
                case Alignment.TopRight:
                    break;
                case Alignment.MiddleLeft:
                case Alignment.MiddleCenter:
                case Alignment.MiddleRight:
                    Location.Y -= Height / 2;
                    break;
                case Alignment.BottomLeft:
                case Alignment.BottomCenter:
                case Alignment.BottomRight:
                    Location.Y -= Height;
                    break;
            }

            return Location;
        }
        /// <summary>
        /// The default TopLeft means GetAlignmentAdjustedLocation returns the location unchanged.
        /// </summary>
        public Alignment Alignment = Alignment.TopLeft;
        public int Padding = 3;
        public int Layer = 0;
        public bool Visible = true;
        /// <summary>
        /// Stored enabled flag; ControlEnabled ignores it for commit and revert buttons.
        /// </summary>
        private bool Enabled = true;

        /// <summary>
        /// Measures a fixed sample string in the current Font at FontSize pixels, so the result
        /// follows those two fields.
        /// </summary>
        public int GetTextHeight()
        {
            return System.Windows.Forms.TextRenderer.MeasureText("Knight", new System.Drawing.Font(Font, FontSize, System.Drawing.GraphicsUnit.Pixel)).Height;
        }
        /// <summary>
        /// Commit and revert buttons report whether their linked device defines that action, and
        /// false when no device is linked; other types report the stored flag. The setter always
        /// stores the flag, even for those two types, where reads ignore it.
        /// </summary>
        public bool ControlEnabled
        {
            get
            {
                switch (Type)
                {
                    case ControlType.CommitButton:
                        return LinkedDevice?.CommitDefined ?? false;
                    case ControlType.RevertButton:
                        return LinkedDevice?.RevertDefined ?? false;
                    default:
                        return Enabled;
                }
            }
            set
            {
                Enabled = value;
            }
        }

        /// <summary>
        /// Each Has... flag is set by SetAttributeActivationFlags and gates the fields that follow
        /// it.
        /// </summary>
        public bool HasTextAttributes = false;
        public DataLinkedText LinkedText = null;

        public bool HasTextStyleAttributes = false;
        public System.Drawing.Color TextColor = System.Drawing.Color.Black;
        public string Font = "Lucida Console";
        public int FontSize = 16;
        public Alignment TextAlignment = Alignment.MiddleLeft;

        public bool HasBackgroundColorAttributes = false;
        public System.Drawing.Color BackgroundColor = System.Drawing.Color.White;

        public bool HasBackgroundImageAttributes = false;
        /// <summary>
        /// Placeholder image with empty names; it is kept when a load finds no image by the saved
        /// name.
        /// </summary>
        public NamedImage BackgroundImage = new NamedImage("", "", null);

        public bool HasBorderAttributes = false;
        public BorderStyle BorderStyle = BorderStyle.Default;
        public int BorderThickness = 1;
        public System.Drawing.Color BorderColor = System.Drawing.Color.Black;

        public bool HasIndicatorAttributes = false;
        public bool ClickThrough = false;

        public bool HasButtonAttributes = false;
        /// <summary>
        /// Replaced in the constructor by a Button-type group; the textbox and grid groups are set
        /// up the same way.
        /// </summary>
        public OperationGroup ButtonOperation = null;
        /// <summary>
        /// Zero by default; a load changes it only when the saved value parses as an integer.
        /// </summary>
        public int MinimumButtonOperationHoldTime = 0;
        public bool QueueClicks = false;

        public bool HasTextboxAttributes = false;
        public OperationGroup TextboxOperation = null;
        public bool ReadOnly = false;
        /// <summary>
        /// Zero means no mask. It is saved as an empty string and read back as zero.
        /// </summary>
        public char MaskCharacter = (char)0;

        public bool HasGridAttributes = false;
        public OperationGroup GridOperation = null;

        public bool HasDeviceLinkAttributes = false;
        private KnightDevice LinkedDeviceValue = null;
        /// <summary>
        /// The setter always stores the value, but reads ignore it while the page's container
        /// belongs to a device.
        /// </summary>
        public KnightDevice LinkedDevice
        {
            get
            {
                //If the parent element is in a device tab, the linked device is the device the tab is under and cannot be changed
                return ParentElement.ParentPage.ParentContainer.ParentDevice == null ? LinkedDeviceValue : ParentElement.ParentDevice;
            }
            set
            {
                LinkedDeviceValue = value;
            }
        }

        public bool HasNavigationAttributes = false;
        public PageLink DestinationPageLink;
        private bool OpenNewTabValue = false;
        /// <summary>
        /// The setter stores the value regardless, but an HMI container still reads false.
        /// </summary>
        public bool OpenNewTab
        {
            get
            {
                //Pages placed on an HMI always open in the current window
                return ParentElement.ParentPage.ParentContainer.Type != CustomPageContainerType.HMI && OpenNewTabValue;
            }
            set
            {
                OpenNewTabValue = value;
            }
        }

        /// <summary>
        /// Assigning Type through the property fills the flags from the parent's type before any
        /// load. The parent must already sit on a page in a container, because the page-link setup
        /// reaches through those to the project manager. DestinationPageLink starts with empty
        /// names, so it stays Undefined until it is loaded or assigned.
        /// </summary>
        public CustomPageElementAttributeSet(CustomPageElement ParentElement)
        {
            this.ParentElement = ParentElement;
            Type = ParentElement.Type;

            SizeShift = new ShiftExpressionGroup(ShiftGroupType.Size);
            LocationShift = new ShiftExpressionGroup(ShiftGroupType.Location);

            LinkedText = new DataLinkedText();

            ButtonOperation = new OperationGroup(OperationGroupType.Button);

            TextboxOperation = new OperationGroup(OperationGroupType.TextBox);

            GridOperation = new OperationGroup(OperationGroupType.Grid);

            DestinationPageLink = new PageLink(ParentElement.ParentPage.ParentContainer.WorkspaceManager.ProjectManager, "", "", "");
        }

        /// <summary>
        /// Clears every flag first, so switching type drops the groups of the old type; any type
        /// not listed ends with all flags false. Label is the base text control. Button adds button
        /// operations, the connect, commit and revert buttons add a device link, and the navigation
        /// button adds a page link. TextBox has no background image, and Indicator and Grid have no
        /// text.
        /// </summary>
        private void SetAttributeActivationFlags(ControlType Type)
        {
            HasTextAttributes = false;
            HasTextStyleAttributes = false;
            HasBackgroundColorAttributes = false;
            HasBackgroundImageAttributes = false;
            HasBorderAttributes = false;
            HasIndicatorAttributes = false;
            HasButtonAttributes = false;
            HasTextboxAttributes = false;
            HasGridAttributes = false;
            HasDeviceLinkAttributes = false;
            HasNavigationAttributes = false;

            switch (Type)
            {
                case ControlType.Label:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    break;
                case ControlType.Indicator:
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasIndicatorAttributes = true;
                    break;
                case ControlType.Button:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasButtonAttributes = true;
                    break;
                case ControlType.TextBox:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBorderAttributes = true;
                    HasTextboxAttributes = true;
                    break;
                case ControlType.Grid:
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasGridAttributes = true;
                    break;
                case ControlType.ConnectButton:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasDeviceLinkAttributes = true;
                    break;
                case ControlType.CommitButton:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasDeviceLinkAttributes = true;
                    break;
                case ControlType.RevertButton:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasDeviceLinkAttributes = true;
                    break;
                case ControlType.NavigationButton:
                    HasTextAttributes = true;
                    HasTextStyleAttributes = true;
                    HasBackgroundColorAttributes = true;
                    HasBackgroundImageAttributes = true;
                    HasBorderAttributes = true;
                    HasNavigationAttributes = true;
                    break;
            }
        }

        /// <summary>
        /// Builds a new list on every read. Size and location shift inputs are always included, and
        /// the other groups only when their flag is on; duplicates across groups are kept.
        /// </summary>
        public List<DataElementLink> InputDataLinks
        {
            get
            {
                var DataLinks = new List<DataElementLink>();

                DataLinks.AddRange(SizeShift.Inputs);
                DataLinks.AddRange(LocationShift.Inputs);
                if (HasTextAttributes) { DataLinks.AddRange(LinkedText.Inputs); }
                if (HasButtonAttributes) { DataLinks.AddRange(ButtonOperation.Inputs); }
                if (HasTextboxAttributes) { DataLinks.AddRange(TextboxOperation.Inputs); }
                if (HasGridAttributes) { DataLinks.AddRange(GridOperation.Inputs); }

                return DataLinks;
            }
        }

        /// <summary>
        /// Only the three operation groups supply outputs, each gated by its flag.
        /// </summary>
        public List<DataElementLink> OutputDataLinks
        {
            get
            {
                var DataLinks = new List<DataElementLink>();

                if (HasButtonAttributes) { DataLinks.AddRange(ButtonOperation.Outputs); }
                if (HasTextboxAttributes) { DataLinks.AddRange(TextboxOperation.Outputs); }
                if (HasGridAttributes) { DataLinks.AddRange(GridOperation.Outputs); }

                return DataLinks;
            }
        }

        /// <summary>
        /// Size, position, alignment, layer, visibility and enabled state are always read. Each
        /// later group is read only when its flag is on, so Type must be set beforehand. Fields of
        /// switched-off groups keep their current values.
        /// </summary>
        public void LoadAttributesFromXML(XElement AttributeSetXML, KSPVersion Version, DeviceManager DeviceManager, ImageManager ImageManager)
        {
            Width = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "Width"));
            Height = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "Height"));
            SizeShift.LoadAttributesFromXML(AttributeSetXML, DeviceManager);
            LocationX = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "LocationX"));
            LocationY = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "LocationY"));
            LocationShift.LoadAttributesFromXML(AttributeSetXML, DeviceManager);
            Alignment = Utilities.AlignmentFromString(XMLAgent.GetAttribute(AttributeSetXML, "Alignment"));
            Layer = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "Layer"));
            // Any value other than exactly "false" counts as true.
            Visible = XMLAgent.GetAttribute(AttributeSetXML, "Visible") != "false";
            Enabled = XMLAgent.GetAttribute(AttributeSetXML, "Enabled") != "false";

            if (HasTextAttributes)
            {
                LinkedText.LoadAttributesFromXML(AttributeSetXML, DeviceManager);

                //Set fixed link text for button controls in v2.0+ projects
                switch (Version)
                {
                    case KSPVersion.V2_0:
                    case KSPVersion.V2_1:
                        // Only commit and revert buttons are affected: the text read just above is
                        // overwritten with "Commit" or "Revert".
                        switch (ParentElement.Type)
                        {
                            case ControlType.CommitButton:
                                LinkedText.TextExpression = "Commit";
                                break;
                            case ControlType.RevertButton:
                                LinkedText.TextExpression = "Revert";
                                break;
                        }
                        break;
                }
            }
            if (HasTextStyleAttributes)
            {
                TextColor = Utilities.ColorFromStringARGB(XMLAgent.GetAttribute(AttributeSetXML, "TextColor"));

                Font = XMLAgent.GetAttribute(AttributeSetXML, "Font");
                // A font not installed on this machine falls back to the default Lucida Console.
                if (!Utilities.IsFontInstalled(Font)) { Font = "Lucida Console"; }

                FontSize = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "FontSize"));

                var TextAlignmentString = XMLAgent.GetAttribute(AttributeSetXML, "TextAlignment");
                // A bare horizontal value is widened to a full alignment. "Center" becomes
                // "TopCenter" for a text box and "MiddleCenter" for other types; full values pass
                // through unchanged.
                if (TextAlignmentString == "Left" || TextAlignmentString == "Center" || TextAlignmentString == "Right")
                {
                    switch (Type)
                    {
                        case ControlType.TextBox:
                            TextAlignmentString = "Top" + TextAlignmentString;
                            break;
                        default:
                            TextAlignmentString = "Middle" + TextAlignmentString;
                            break;
                    }
                }

                TextAlignment = Utilities.AlignmentFromString(TextAlignmentString);
            }
            if (HasBackgroundColorAttributes)
            {
                BackgroundColor = Utilities.ColorFromStringARGB(XMLAgent.GetAttribute(AttributeSetXML, "BackgroundColor"));
            }
            if (HasBackgroundImageAttributes)
            {
                var Image = ImageManager.GetImage(XMLAgent.GetAttribute(AttributeSetXML, "BackgroundImage"));
                // A name with no image in the manager keeps the previous image.
                if (Image != null) { BackgroundImage = Image; }
            }
            if (HasBorderAttributes)
            {
                BorderStyle = Utilities.BorderStyleFromString(XMLAgent.GetAttribute(AttributeSetXML, "BorderStyle"));
                BorderThickness = Utilities.IntFromString(XMLAgent.GetAttribute(AttributeSetXML, "BorderThickness"));
                // A zero or negative thickness is raised to 1.
                if (BorderThickness <= 0) { BorderThickness = 1; }
                BorderColor = Utilities.ColorFromStringARGB(XMLAgent.GetAttribute(AttributeSetXML, "BorderColor"));
            }
            if (HasIndicatorAttributes)
            {
                var ClickThroughString = XMLAgent.GetAttribute(AttributeSetXML, "ClickThrough");
                // Left unchanged when the attribute is empty; otherwise only the exact text "true"
                // turns it on.
                if (!string.IsNullOrEmpty(ClickThroughString)) { ClickThrough = ClickThroughString == "true"; }
            }
            if (HasButtonAttributes)
            {
                ButtonOperation.LoadAttributesFromXML(AttributeSetXML, DeviceManager);

                // An unparsable hold time keeps the previous value, while QueueClicks below
                // becomes false for anything but "true".
                if (int.TryParse(XMLAgent.GetAttribute(AttributeSetXML, "ButtonOperationMinimumHoldTime"), out int HoldTime))
                {
                    MinimumButtonOperationHoldTime = HoldTime;
                }

                QueueClicks = XMLAgent.GetAttribute(AttributeSetXML, "QueueClicks") == "true";
            }
            if (HasTextboxAttributes)
            {
                TextboxOperation.LoadAttributesFromXML(AttributeSetXML, DeviceManager);

                ReadOnly = XMLAgent.GetAttribute(AttributeSetXML, "ReadOnly") == "true";

                var MaskCharacterString = XMLAgent.GetAttribute(AttributeSetXML, "MaskCharacter");
                // Only the first character is kept, so "*#" gives '*'; an empty value gives zero,
                // meaning no mask.
                MaskCharacter = string.IsNullOrEmpty(MaskCharacterString) ? '\0' : MaskCharacterString.ToCharArray()[0];
            }
            if (HasGridAttributes)
            {
                GridOperation.LoadAttributesFromXML(AttributeSetXML, DeviceManager);
            }
            if (HasDeviceLinkAttributes)
            {
                // The device is looked up by name, and the result is stored even when the
                // container's own device overrides reads.
                LinkedDevice = DeviceManager.GetDevice(XMLAgent.GetAttribute(AttributeSetXML, "DeviceLink"));
            }
            if (HasNavigationAttributes)
            {
                // Replaces the link made in the constructor with one parsed from the saved ID.
                DestinationPageLink = new PageLink(DeviceManager.ProjectManager, XMLAgent.GetAttribute(AttributeSetXML, "DestinationPage"));
                var OpenNewTabString = XMLAgent.GetAttribute(AttributeSetXML, "OpenNewTab");
                // Only a non-empty value changes the setting.
                if (!string.IsNullOrEmpty(OpenNewTabString)) { OpenNewTab = OpenNewTabString == "true"; }
            }
        }

        /// <summary>
        /// Mirrors LoadAttributesFromXML: common attributes are always written, then each group
        /// only when its flag is on, so a type change drops groups from the output. Nested group
        /// attributes are copied by name and value into new attributes.
        /// </summary>
        public List<XAttribute> GenerateXMLAttributes()
        {
            var Attributes = new List<XAttribute>();

            Attributes.Add(new XAttribute("Width", Width));
            Attributes.Add(new XAttribute("Height", Height));
            foreach (var Attribute in SizeShift.GenerateXMLAttributes())
            {
                Attributes.Add(new XAttribute(Attribute.Name.ToString(), Attribute.Value));
            }

            Attributes.Add(new XAttribute("LocationX", LocationX));
            Attributes.Add(new XAttribute("LocationY", LocationY));
            foreach (var Attribute in LocationShift.GenerateXMLAttributes())
            {
                Attributes.Add(new XAttribute(Attribute.Name.ToString(), Attribute.Value));
            }

            Attributes.Add(new XAttribute("Alignment", Utilities.StringFromAlignment(Alignment)));
            Attributes.Add(new XAttribute("Layer", Layer));
            Attributes.Add(new XAttribute("Visible", Visible ? "true" : "false"));
            // Writes the effective value, so for commit and revert buttons the saved Enabled
            // reflects the linked device rather than the stored flag.
            Attributes.Add(new XAttribute("Enabled", ControlEnabled ? "true" : "false"));

            if (HasTextAttributes)
            {
                foreach (var Attribute in LinkedText.GenerateXMLAttributes())
                {
                    Attributes.Add(new XAttribute(Attribute.Name.ToString(), Attribute.Value));
                }
            }
            if (HasTextStyleAttributes)
            {
                Attributes.Add(new XAttribute("TextColor", Utilities.StringARGBFromColor(TextColor)));
                Attributes.Add(new XAttribute("Font", Font));
                Attributes.Add(new XAttribute("FontSize", FontSize));
                Attributes.Add(new XAttribute("TextAlignment", Utilities.StringFromAlignment(TextAlignment)));
            }
            if (HasBackgroundColorAttributes)
            {
                Attributes.Add(new XAttribute("BackgroundColor", Utilities.StringARGBFromColor(BackgroundColor)));
            }
            if (HasBackgroundImageAttributes)
            {
                Attributes.Add(new XAttribute("BackgroundImage", BackgroundImage.Name));
            }
            if (HasBorderAttributes)
            {
                Attributes.Add(new XAttribute("BorderStyle", Utilities.StringFromBorderStyle(BorderStyle)));
                Attributes.Add(new XAttribute("BorderThickness", BorderThickness));
                Attributes.Add(new XAttribute("BorderColor", Utilities.StringARGBFromColor(BorderColor)));
            }
            if (HasIndicatorAttributes)
            {
                Attributes.Add(new XAttribute("ClickThrough", ClickThrough ? "true" : "false"));
            }
            if (HasButtonAttributes)
            {
                foreach (var Attribute in ButtonOperation.GenerateXMLAttributes())
                {
                    Attributes.Add(new XAttribute(Attribute.Name.ToString(), Attribute.Value));
                }

                Attributes.Add(new XAttribute("ButtonOperationMinimumHoldTime", MinimumButtonOperationHoldTime));
                Attributes.Add(new XAttribute("QueueClicks", QueueClicks ? "true" : "false"));
            }
            if (HasTextboxAttributes)
            {
                foreach (var Attribute in TextboxOperation.GenerateXMLAttributes())
                {
                    Attributes.Add(new XAttribute(Attribute.Name.ToString(), Attribute.Value));
                }

                Attributes.Add(new XAttribute("ReadOnly", ReadOnly ? "true" : "false"));

                // Zero is written as an empty string, which the loader turns back into zero.
                Attributes.Add(new XAttribute("MaskCharacter", MaskCharacter == 0 ? "" : MaskCharacter.ToString()));
            }
            if (HasGridAttributes)
            {
                foreach (var Attribute in GridOperation.GenerateXMLAttributes())
                {
                    Attributes.Add(new XAttribute(Attribute.Name.ToString(), Attribute.Value));
                }
            }
            if (HasDeviceLinkAttributes)
            {
                // Saved by device name, with an empty name when no device is linked. For a tab
                // under a device, this is that tab's device.
                Attributes.Add(new XAttribute("DeviceLink", LinkedDevice == null ? "" : LinkedDevice.Name));
            }
            if (HasNavigationAttributes)
            {
                // Uses the delimited ID format that the PageLink string constructor parses.
                Attributes.Add(new XAttribute("DestinationPage", DestinationPageLink.XMLID));
                // Writes the effective value, which is always false on an HMI container.
                Attributes.Add(new XAttribute("OpenNewTab", OpenNewTab ? "true" : "false"));
            }

            return Attributes;
        }
    }
}
