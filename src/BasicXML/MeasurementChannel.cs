/*
 * Holds four measurement-channel settings written as attributes of a Measurement_Channel element:
 * board type, node, link and board position.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	[XmlRoot( "Measurement_Channel" )]
	public class MeasurementChannel
	{
		string _BoardType;
		int _Node;
		int _Link;
		int _BoardPosition;

		public MeasurementChannel()
		{
			// Defaults BoardType to empty rather than null; the four-argument constructor stores
			// whatever string it is given, and a null string attribute is left out of the written
			// XML.
			_BoardType = string.Empty;
			_Node = 0;
			_Link = 0;
			_BoardPosition = 0;
		}

		public MeasurementChannel( string BoardType, int Node, int Link, int BoardPosition )
		{
			_BoardType = BoardType;
			_Node = Node;
			_Link = Link;
			_BoardPosition = BoardPosition;
		}

		[XmlAttribute( "Measurement_Board_Type" )]
		public string BoardType
		{
			get{ return _BoardType; }
			set{ _BoardType = value; }
		}

		[XmlAttribute( "Measurement_Node" )]
		public int Node
		{
			get{ return _Node; }
			set{ _Node = value; }
		}

		[XmlAttribute( "Measurement_Link" )]
		public int Link
		{
			get{ return _Link; }
			set{ _Link = value; }
		}

		[XmlAttribute( "Board_Position" )]
		public int BoardPosition
		{
			get{ return _BoardPosition; }
			set{ _BoardPosition = value; }
		}

		bool valid;

		/// <summary>
		/// Valid is not serialized, so it reads false on any instance read from XML until it is set
		/// in code.
		/// </summary>
		[XmlIgnore]
		public bool Valid
		{
			get{ return valid; }
			set{ valid = value; }
		}
	}
}
