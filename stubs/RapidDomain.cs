// Stand-in for the controller SDK's RAPID joint target: robot axes and the first external axis.
namespace DRAVEVIO.Robotics.Controllers.RapidDomain
{
	public class RobJoint
	{
		public float Rax_1, Rax_2, Rax_3, Rax_4, Rax_5, Rax_6;
	}

	public class ExtJoint
	{
		public float Eax_a;
	}

	public class JointTarget
	{
		public RobJoint RobAx = new RobJoint();
		public ExtJoint ExtAx = new ExtJoint();
	}
}
