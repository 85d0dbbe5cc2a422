/*
 * Wraps a BasicSafetyControllerData in a Seal element and computes checksums over its XML form.
 * Every serialization goes through SerializeTo with one shared, lazily built serializer whose
 * overrides hide several mechanical-unit members. Each is bracketed by BeginSerialize and
 * EndSerialize, which temporarily rewrite the robot's axis count and may detach the single units,
 * then put the live data back. GenerateSealCheckSum hashes that XML in memory without the Seal
 * wrapper lines. GenerateConfigurationFile and Readback write it to EPS_User.tmp in the local
 * app-data directory, and GenerateSealReadBack hashes that file. Readback also turns the data into
 * an HTML report through an XSL stylesheet.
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
using System.Reflection;

using DRAVEVIO.Robotics.RobotStudio;
using DRAVEVIOInternal.GUISupport;
using DRAVEVIO.Robotics.EPS.Base;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	/// <summary>
	/// Defines a seal of the safety controller configuration.
	/// If the system is sealed, only the checksum is of interesst.
	/// If not sealed then the checksum is used to secure data from modifications.
	/// </summary>
	[XmlRoot(ElementName="Seal", DataType="string")]
	public class BasicSealDefinition
	{
		#region Fields
		/// <summary>
		/// Space-separated decimal MD5 bytes of the Seal's inner XML; it is itself an attribute on
		/// the Seal start tag, which is why that line is left out of the hash.
		/// </summary>
		private string _CheckSum;
		/// <summary>
		/// Same format, but taken over the whole temporary file, Seal line included.
		/// </summary>
		private string _CheckSumReadBack;
		/// <summary>
		/// Not created by the constructor; it must be assigned before any serialization, checksum
		/// or readback method, as all of them dereference it.
		/// </summary>
		private BasicSafetyControllerData _BasicSafetyData;
		#endregion

		#region XmlSerializer related helper class
		/// <summary>
		/// Every serialization uses this writer, so output is indented and starts directly with the
		/// Seal start tag with no XML declaration; GenerateSealCheckSum relies on that first line
		/// being the Seal tag.
		/// </summary>
		public class BasicSealXmlWriter : XmlTextWriter
		{
			public BasicSealXmlWriter(Stream stream)
				: base(new StreamWriter(stream))
			{
				this.Formatting = Formatting.Indented;
			}

			/// <summary>
			/// Leaving this empty is what suppresses the declaration line.
			/// </summary>
			public override void WriteStartDocument()
			{
				// Skip
			}
		}
		#endregion

		#region XmlSerializer related static members
		/// <summary>
		/// Created on first use and then shared by every instance.
		/// </summary>
		static XmlSerializer serializer;
		protected static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					// These overrides affect only serialization through this class: each listed
					// member is omitted from the Seal XML and therefore from both checksums and
					// the report input.
					XmlAttributeOverrides overrides = new XmlAttributeOverrides();
					

					XmlAttributes attrs = new XmlAttributes();
					attrs.XmlIgnore = true;
                    overrides.Add(typeof(MechRobot), "IndependentAxis", attrs);
                    overrides.Add(typeof(MechSingle), "IndependentAxis", attrs);
					overrides.Add(typeof(MechRobot), "RobotJointLimits", attrs);
					overrides.Add(typeof(MechSingle), "SingleJointLimits", attrs);
					overrides.Add(typeof(MechSingle), "NoOfAxis", attrs);
                    overrides.Add(typeof(MechSingle), "Type", attrs);
                    overrides.Add(typeof(MeasurementChannel), "Link", attrs);
				
					serializer = new XmlSerializer(typeof(BasicSealDefinition), overrides);
				}

				return serializer;
			}
		}
		#endregion


		#region Properties
		[XmlAttribute("CheckSum")]
		public string CheckSum
		{
			get { return _CheckSum; }
			set { _CheckSum = value; }
		}

		[XmlAttribute("CheckSumReadBack")]
		public string CheckSumReadBack
		{
			get { return _CheckSumReadBack; }
			set { _CheckSumReadBack = value; }
		}

        [XmlElement("SafetyControllerUserData")]
        public BasicSafetyControllerData BasicSafetyData
		{
			get { return _BasicSafetyData; }
			set { _BasicSafetyData = value; }
		}
		#endregion

		#region Ctor
		/// <summary>
		/// Constructor.
		/// </summary>
		public BasicSealDefinition()
		{
			_CheckSum = string.Empty;
			_CheckSumReadBack = string.Empty;
		}
		#endregion

		#region Seal calculation functions
		/// <summary>
		/// Calculates the checksum of the seal
		/// </summary>
        public void GenerateSealCheckSum()
        {
            // BeginSerialize must precede SerializeTo and EndSerialize must follow even on
            // failure, which the finally block ensures; otherwise the live robot would keep its
            // rewritten axis count and possibly an empty single-unit list.
            MemoryStream inputStream = new MemoryStream();
            try
            {
                BeginSerialize();
                SerializeTo(inputStream);
            }
            catch
            {
                if (inputStream != null)
                    inputStream.Close();
                throw;
            }
            finally
            {
                EndSerialize();
            }

            inputStream.Seek(0, SeekOrigin.Begin);

            // remove unwanted parts of the configuration
            MemoryStream newStream = new MemoryStream();
            StreamReader reader = new StreamReader(inputStream);
            StreamWriter writer = new StreamWriter(newStream);
            // The first line read is the Seal start tag carrying both checksum attributes, and the
            // loop drops any line containing the closing tag, so the hash covers only the inner
            // data and stays the same when the checksums are stored.
            string line = "";

            // pass over <Seal> element
            reader.ReadLine();

            // remove from </Seal> and to the end
            while ((line = reader.ReadLine()) != null)
            {
				// Kept lines are rewritten with WriteLine, so the hashed bytes use this writer's
				// line endings.
				if (line.IndexOf("</Seal>") < 0)
				{
					writer.WriteLine(line);
				}
            }

            // StreamWriter buffers its output, so it must be flushed before newStream is rewound
            // and hashed.
            writer.Flush();
            newStream.Seek(0, SeekOrigin.Begin);

			_CheckSum = CreateMD5HashFromStream(newStream);

            inputStream.Close();
            newStream.Close();
        }

		/// <summary>
		/// Calculates the checksum of the seal for read back of the configuration
		/// </summary>
		public void GenerateSealReadBack()
        {
            // FileMode.Open needs EPS_User.tmp to exist already, written by
            // GenerateConfigurationFile or Readback; otherwise the constructor throws and
            // _CheckSumReadBack is unchanged.
            FileStream tmpStream = null;

            // this only work on the saved project seal
            tmpStream = new FileStream(AppConfiguration.LocalAppDataDirectory + @"\EPS_User.tmp", FileMode.Open);

            // Hashes the file as written, including the Seal line with whatever checksum values it
            // held at that time.
            _CheckSumReadBack = CreateMD5HashFromStream(tmpStream);

            tmpStream.Close();
        }

		/// <summary>
		/// If safety controller is not sealed, the project file is stored as a temporary file
		/// </summary>
        public void GenerateConfigurationFile()
        {
            FileStream newStream = new FileStream(AppConfiguration.LocalAppDataDirectory + @"\EPS_User.tmp", FileMode.Create);

            try
            {
                BeginSerialize();
                SerializeTo(newStream);
            }
            finally
            {
                EndSerialize();
                if (newStream != null)
                    newStream.Close();
            }
        }

		/// <summary>
		/// Returns a configuration as a string where all system parameters are presented
		/// </summary>
		/// <returns>
		/// Configuration string.
		/// </returns>
        public string Readback(ref string htmlPath)
        {
            htmlPath = string.Empty;
            string tmpFilename = AppConfiguration.LocalAppDataDirectory + @"\EPS_User.tmp";

            // This overwrites the same temporary file GenerateConfigurationFile uses, so a later
            // GenerateSealReadBack hashes this output.
            using (FileStream newStream = new FileStream(tmpFilename, FileMode.Create))
            {
                BeginSerialize();
                SerializeTo(newStream);
                EndSerialize();
            }

            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string xsldir = Path.Combine(location, "XSL");
            // Picks the stylesheet by the UI language's two-letter code; for example a language of
            // de-DE looks for XSL\EPS_User.de.xsl next to the assembly and falls back to
            // XSL\EPS_User.xsl when that file is missing.
            string lang = System.Globalization.CultureInfo.GetCultureInfo(Options.Language).TwoLetterISOLanguageName;
            string xslpath = Path.Combine(xsldir, "EPS_User." + lang + ".xsl");
            if (!File.Exists(xslpath))
                xslpath = Path.Combine(xsldir, "EPS_User.xsl");

            XslCompiledTransform xslTransform = new XslCompiledTransform();

            xslTransform.Load(xslpath);

            StringBuilder tmp = new StringBuilder();
            XmlWriter xmlwriter = XmlWriter.Create(tmp);

            XmlDocument document = new XmlDocument();
            // The file is loaded as a DOM so one attribute can be changed in memory; the file
            // itself keeps the derived Pin value.
            document.Load(tmpFilename);

            XmlNodeList bsdList = document.GetElementsByTagName("SafetyControllerUserData");
            // Anything other than exactly one SafetyControllerUserData element returns an empty
            // string with htmlPath still empty and no HTML written.
            if (bsdList.Count != 1)
                return string.Empty;
            // Replaces the derived Pin value with the plain pin padded to four digits, for example
            // 42 becomes 0042.
            bsdList[0].Attributes["Pin"].Value = this.BasicSafetyData.PinCode.ToString("0000");

            document.Save(xmlwriter);
            string sResult = tmp.ToString();
            using (StringWriter sw = new StringWriter())
            {
                xslTransform.Transform(
                    XmlReader.Create(new StringReader(sResult)),
                    GetJointIdMappingParameters(),
                    sw);

                // The tick count gives each call its own HTML file name, and files from earlier
                // calls stay on disk.
                string strAddon = DateTime.Now.Ticks.ToString();
                htmlPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\psc_" + strAddon + ".html";
                StreamWriter htmlFileWriter = new StreamWriter(htmlPath, false);
                string htmlString = sw.ToString();

                htmlFileWriter.WriteLine(htmlString);
                htmlFileWriter.Close();

                return sw.ToString();
            }
        }

        /// <summary>
        /// In Readback this runs after EndSerialize, so it sees the robot's real axis count and the
        /// real single units.
        /// </summary>
        private XsltArgumentList GetJointIdMappingParameters()
        {
            XsltArgumentList parameters = new XsltArgumentList();
            MechRobot robot = this.BasicSafetyData.MechUnitData.MechRobotUnit;

            // Each robot index i whose joint is neither locked nor independent adds
            // JointId_<JointID> = i + 1; for example a joint with JointID 7 at index 2 gives
            // JointId_7 = 3. JointLimits must hold at least NoOfAxis entries.
            for (int i = 0; i < robot.NoOfAxis; i++)
            {
                RobotJointLimit joint = robot.RobotJointLimits.JointLimits[i];
                if (joint.LockedAxis==false && !robot.IsIndependentAxis(i))
                {
                    parameters.AddParam(
                        "JointId_" + joint.JointID,
                        "",
                        i + 1);
                }
            }


            // Each single maps its first joint limit's ID to its first joint's LogicalAxis, so a
            // single without limits or joints throws; an ID already added makes AddParam throw,
            // since XsltArgumentList rejects duplicate parameter names.
            foreach (MechSingle single in this.BasicSafetyData.MechUnitData.MechSingleUnits)
            {
                parameters.AddParam(
                    "JointId_" + single.JointID,
                    "",
                    single.LogicalAxis);
            }


            return parameters;
        }
        #endregion

		#region helper functions to create the checksum
		/// <summary>
		/// Create a string of hex numbers from a file.
		/// </summary>
        public string CreateMD5HashFromStream(Stream stream)
        {
            MD5CryptoServiceProvider md5Generator = new MD5CryptoServiceProvider();

            // Position is reset before and after reading, so the stream can arrive at any position
            // and is left rewound; it must be seekable.
            stream.Position = 0;

            // loop data into a byte array
            byte[] fileArray = new byte[stream.Length];
            string hashString = string.Empty;
            int byteData;
            for (int i = 0; i < stream.Length; i++)
            {
                byteData = stream.ReadByte();
                fileArray[i] = (byte)byteData;
            }

            // calculate hash and create string of it
            byte[] hash = md5Generator.ComputeHash(fileArray);

            hashString = string.Empty;
            // Each of the 16 bytes is written in decimal with no padding, separated by single
            // spaces; for example bytes 0x0A, 0xFF, 0x03 start the string as "10 255 3".
            for (int i = 0; i < hash.Length; i++)
            {
                if (i != 0)
                    hashString = hashString + " " + hash[i].ToString();
                else
                    hashString += hash[i].ToString();
            }

            stream.Position = 0;

            return hashString;
        }

        private void SerializeTo(Stream stream)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            
            Serializer.Serialize(new BasicSealXmlWriter(stream), this, ns);
        }
       
        /// <summary>
        /// Hold the live axis count and single-unit list between BeginSerialize and EndSerialize; a
        /// second BeginSerialize before EndSerialize would overwrite them.
        /// </summary>
        private int preSerializeNrOfAxis;
        private MechSingleCollection preSerializeSingle;
		/// <summary>
		/// Make the MechRobot data looks like a 6 axis robot when serializing the xml.
		/// There are other constructors (i.e irbpaltizer) that might look use 7 or 8 axis.
		/// A seal calculation should be robot type independent.
		/// </summary>
		private void BeginSerialize()
        {
            preSerializeNrOfAxis = _BasicSafetyData.MechUnitData.MechRobotUnit.NoOfAxis;

            int nrOfXmlAxis = 0;
            // Palletizers are written with 3 axes when IndependentAxis is Axis_6 and with 6
            // otherwise, whatever their real count; for example a 4-axis palletizer with no
            // independent axis appears with 6.
            if (_BasicSafetyData.MechUnitData.MechRobotUnit.Model == IRBType.IRBPalletizer)
            {
                if (_BasicSafetyData.MechUnitData.MechRobotUnit.IndependentAxis == IndependentAxisType.Axis_6)
                {
                    nrOfXmlAxis = 3;
                }
                else
                {
                    nrOfXmlAxis = 6;
                }
            }
            else
            {
                // Other models are written with 3 axes for Axis_4 and 5 for Axis_6, and keep their
                // own count otherwise; for example a 6-axis robot set to Axis_4 is written with
                // NoOfAxis 3.
                switch (_BasicSafetyData.MechUnitData.MechRobotUnit.IndependentAxis)
                {
                    case IndependentAxisType.Axis_4:
                        nrOfXmlAxis = 3;
                        break;
                    case IndependentAxisType.Axis_6:
                        nrOfXmlAxis = 5;
                        break;
                    default:
                        nrOfXmlAxis = preSerializeNrOfAxis;
                        break;
                }
            }
            // This changes the live robot object, so EndSerialize must always follow.
            _BasicSafetyData.MechUnitData.MechRobotUnit.NoOfAxis = nrOfXmlAxis;

            // IRBT3 must always have 2 single axis.
            if (_BasicSafetyData.MechUnitData.MechSingleUnits.Count > 0)
            {
                // Only the first single's IndependentAxis decides; when it is set, the whole list
                // is swapped for an empty collection and no Single elements are written.
                if (_BasicSafetyData.MechUnitData.MechSingleUnits[0].IndependentAxis != IndependentAxisType.None)
                {
                    // All single units are left out of the xml and kept here for EndSerialize.
                    preSerializeSingle = _BasicSafetyData.MechUnitData.MechSingleUnits;
                    _BasicSafetyData.MechUnitData.MechSingleUnits = new MechSingleCollection();
                }
                else
                    preSerializeSingle = null;
            }
            else
                preSerializeSingle = null;
        }

		/// <summary>
		/// Set back the MechRobot data to the correct number of axes.
		/// </summary>
        private void EndSerialize()
        {
            // The list is put back only if BeginSerialize detached it, so an untouched list is
            // left as it is.
            if (preSerializeSingle != null)
                _BasicSafetyData.MechUnitData.MechSingleUnits = preSerializeSingle;

            _BasicSafetyData.MechUnitData.MechRobotUnit.NoOfAxis = preSerializeNrOfAxis;

            preSerializeNrOfAxis = 0;
            preSerializeSingle = null;
        }
		#endregion
	}
}
