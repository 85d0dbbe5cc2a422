/*
 * Holds a single Allowed flag written as an attribute; it is false unless set through the
 * constructor or the property.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	public class Override
	{
		bool _Allowed;
		public Override()
		{
			_Allowed = false;
		}

		public Override( bool Allowed )
		{
			_Allowed = Allowed;
		}

		[XmlAttribute( "Allowed" )]
		public bool Allowed
		{
			get{ return _Allowed; }
			set{ _Allowed = value; }
		}
	}
}
