/*
 * Holds one safety controller configuration as an XML-serializable object. It has header
 * attributes (type, versions, IDs, date, pin) and mechanical-unit, monitoring, OSR and sync-check
 * sections; an override section is kept out of the XML. Both constructors create fresh child
 * sections, so every section starts non-null until Dispose releases them. GenerateUnsealedFile
 * writes the object straight to a file, while BasicSealDefinition embeds it as its
 * SafetyControllerUserData element. The pin is held plainly in PinCode, which is never serialized,
 * and in derived form in PinCodeEncrypt, written as the Pin attribute; GeneratePinCode and
 * DeCryptPinCode convert between the two using the last two characters of Date, so Date must be
 * set first.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Text;

using DRAVEVIO.Robotics.RobotStudio;
using DRAVEVIOInternal.GUISupport;
using DRAVEVIO.Robotics.EPS.Base;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
    /// <summary>
    /// The root name matches the element name BasicSealDefinition gives this object, so a
    /// standalone unsealed file and the embedded copy use the same element.
    /// </summary>
    [XmlRoot("SafetyControllerUserData")]
    public class BasicSafetyControllerData : IDisposable
    {
        #region Fields
        private EPSType _Type;
        private string _HWVersion;
        private string _ConfigVersion;
        /// <summary>
        /// Its last two characters are read as seconds by the pin methods, so it must hold at least
        /// two characters ending in digits before either method runs.
        /// </summary>
        private string _Date;
        private string _ControllerID;
        private string _UserID;
        /// <summary>
        /// Not written by the serializer; only its derived value in _PinCodeEncrypt reaches the
        /// XML.
        /// </summary>
        private int _PinCode;
        private int _PinCodeEncrypt;
        private MechUnitDefinition _MechUnitData;
        private MonitoringDefinition _MonitoringData;
        private OSRDefinition _OSRData;
        private SyncCheckDefinition _SyncCheckData;
        // xmlignore properties
        private Override _OverrideData;
        #endregion


        #region Properties
        // Attributes
        [XmlAttribute("PSC_Type")]
        public EPSType Type { get { return _Type; } set { _Type = value; } }
        [XmlAttribute("PSC_HWVersion")]
        public string HWVersion { get { return _HWVersion; } set { _HWVersion = value; } }
        [XmlAttribute("PSC_ConfigVersion")]
        public string ConfigVersion { get { return _ConfigVersion; } set { _ConfigVersion = value; } }
        [XmlAttribute("Date")]
        public string Date { get { return _Date; } set { _Date = value; } }
        [XmlAttribute("ControllerID")]
        public string ControllerID { get { return _ControllerID; } set { _ControllerID = value; } }
        [XmlAttribute("UserID")]
        public string UserID { get { return _UserID; } set { _UserID = value; } }
        [XmlIgnore]
        public int PinCode { get { return _PinCode; } set { _PinCode = value; } }
        [XmlAttribute("Pin")]
        public int PinCodeEncrypt { get { return _PinCodeEncrypt; } set { _PinCodeEncrypt = value; } }
        // Elements
        [XmlElement("Mechanical_Unit")]
        public MechUnitDefinition MechUnitData { get { return _MechUnitData; } set { _MechUnitData = value; } }
        [XmlElement("Monitoring")]
        public MonitoringDefinition MonitoringData { get { return _MonitoringData; } set { _MonitoringData = value; } }
        [XmlElement("OSR_Definition")]
        public OSRDefinition OSRData { get { return _OSRData; } set { _OSRData = value; } }
        [XmlElement("SyncCheck")]
        public SyncCheckDefinition SyncCheckData { get { return _SyncCheckData; } set { _SyncCheckData = value; } }
        // xmlignore
        [XmlIgnore]
        public Override OverrideData { get { return _OverrideData; } set { _OverrideData = value; } }
        #endregion


        #region ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        public BasicSafetyControllerData()
        {
            // XmlSerializer uses this constructor when reading, so every string starts empty
            // rather than null and every section exists for the reader to fill.
            _Type = EPSType.None;
            _HWVersion = string.Empty;
            _ConfigVersion = string.Empty;
            _ControllerID = string.Empty ;
            _UserID = string.Empty;
            _PinCode = 0;
            _Date = string.Empty;
            _MechUnitData = new MechUnitDefinition();
            _MonitoringData = new MonitoringDefinition();
            _OSRData = new OSRDefinition();
            _SyncCheckData = new SyncCheckDefinition();
            _OverrideData = new Override();
        }

        /// <summary>
        /// Safety controller data constructor.
        /// </summary>
        /// <param name="Type">PSC type.</param>
        /// <param name="HWVersion">HW version of the safety controller.</param>
        /// <param name="ConfigVersion">Version of the configuration file.</param>
        /// <param name="ControllerID">ID of the Controller. If the Systems where created using PC tools this ID should be the Controller ID of the computer compiling the SW. (Used when data consistency checks are done in runtime.)</param>
        /// <param name="UserID">Identification string.</param>
        /// <param name="PinCode">PinCode signal KRC->PSC.</param>
        public BasicSafetyControllerData(EPSType Type, string HWVersion, string ConfigVersion, string ControllerID, string UserID, int PinCode)
        {
            _Type = Type;
            _HWVersion = HWVersion;
            _ConfigVersion = ConfigVersion;
            _ControllerID = ControllerID;
            _UserID = UserID;
            _PinCode = PinCode;
            // Date has no parameter here and stays empty until set, which the pin methods cannot
            // handle.
            _Date = string.Empty;
            _MechUnitData = new MechUnitDefinition();
            _MonitoringData = new MonitoringDefinition();
            _OSRData = new OSRDefinition();
            _SyncCheckData = new SyncCheckDefinition();
            _OverrideData = new Override();
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Dispose the object.
        /// </summary>
        public void Dispose()
        {
            // Each section is disposed and then nulled, so a repeated Dispose call skips it;
            // afterwards the section properties return null.
            if (_MechUnitData != null)
            {
                _MechUnitData.Dispose();
                _MechUnitData = null;
            }

            if (_SyncCheckData != null)
            {
                _SyncCheckData.Dispose();
                _SyncCheckData = null;
            }

            if (_MonitoringData != null)
            {
                _MonitoringData.Dispose();
                _MonitoringData = null;
            }

            if (_OSRData != null)
            {
                _OSRData.Dispose();
                _OSRData = null;
            }

            if (_OverrideData != null)
            {
                _OverrideData = null;
            }
        }

        /// <summary>
        /// Writes the unsealed configuration to the specified file.
        /// </summary>
        /// <param name="FileName">Path of the file to create.</param>
        public void GenerateUnsealedFile(string FileName)
        {
            FileStream fileStream = null;

            // FileMode.Create replaces any existing file of that name.
            fileStream = new FileStream(FileName, FileMode.Create);
            // None of the seal serializer's overrides apply here, and BeginSerialize is not
            // called, so the robot's axis count and all single units are written as stored.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BasicSafetyControllerData));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the xsi and xsd declarations
            // off the root element.
            ns.Add("", "");
            try
            {
                xmlSerializer.Serialize(fileStream, this, ns);
            }
            finally
            {
                // The file is closed even when serialization throws, though a partly written file
                // may remain.
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        /// <summary>
        /// Generates and encrypts the pincode.
        /// </summary>
        public void GeneratePinCode()
        {
            // generate a pincode
            byte[] randomBytes = new byte[4];
            using (RNGCryptoServiceProvider PinCodeGenerator = new RNGCryptoServiceProvider())
            {
                PinCodeGenerator.GetBytes(randomBytes);
            }
            // The unsigned value modulo 8999 lies in 0..8998, so the pin lies in 1000..9998 and
            // always has four digits; for example a raw value of 20000 gives 20000 % 8999 = 2002
            // and a pin of 3002.
            _PinCode = 1000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 8999);
            // encrypt the pincode + seconds from the date
            string secs = _Date.Substring(_Date.Length - 2, 2);
            // With pin 3002 and a Date ending in "45" the stored value is (3002 + 45) * 98 =
            // 298606; DeCryptPinCode divides by 98 and subtracts the same seconds, which gives
            // back 3002 only if Date is unchanged in between.
            _PinCodeEncrypt = (_PinCode + Convert.ToInt16(secs)) * 98;
        }

        /// <summary>
        /// Decrypts the pincode.
        /// </summary>
        public void DeCryptPinCode()
        {
            // get the seconds from date
            string secs = _Date.Substring(_Date.Length - 2, 2);
            // decrypt the pincode
            _PinCode = (_PinCodeEncrypt / 98) - Convert.ToInt16(secs);
        }
        #endregion
    }
}
