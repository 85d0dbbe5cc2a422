/*
 * Carries a robot serial number as two strings, written as the high- and low-part attributes of
 * MechRobot's Robot_Serial_Number element.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
    public class RobotSerialNumber
    {
        #region Fields
        private string _SerialNumberHighPart;
        private string _SerialNumberLowPart;
        #endregion

        #region Properties
        [XmlAttribute("Robot_Serial_Number_High_Part")]
        public string SerialNumberHighPart { get { return _SerialNumberHighPart; } set { _SerialNumberHighPart = value; } }
        [XmlAttribute("Robot_Serial_Number_Low_Part")]
        public string SerialNumberLowPart { get { return _SerialNumberLowPart; } set { _SerialNumberLowPart = value; } }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public RobotSerialNumber()
        {
            // Both parts default to "0" rather than empty, so a new instance writes 0 for each
            // part; the other constructor stores whatever strings it is given.
            _SerialNumberHighPart = "0";
            _SerialNumberLowPart = "0";
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RobotSerialNumber(string SerialNumberHighPart, string SerialNumberLowPart)
        {
            _SerialNumberHighPart = SerialNumberHighPart;
            _SerialNumberLowPart = SerialNumberLowPart;
        }
    }
}
