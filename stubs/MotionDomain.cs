// Stand-in for the controller SDK's motion system: one mechanical unit for each MECHANICAL_UNIT
// instance of MOC.cfg, its position from controller.txt's Position.<unit name>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;

namespace DRAVEVIO.Robotics.Controllers.MotionDomain
{
	public enum MechanicalUnitType
	{
		None,
		Robot,
		TcpRobot,
		SingleAxis,
		HigherAxisCtrl
	}

	public class MotionSystem
	{
		private readonly Controller controller;

		internal MotionSystem(Controller controller)
		{
			this.controller = controller;
		}

		public MechanicalUnitCollection MechanicalUnits
		{
			get
			{
				var units = new List<MechanicalUnit>();
				Domain moc = controller.Configuration.MotionControl;
				foreach (Instance unit in moc["MECHANICAL_UNIT"].GetObjects())
					units.Add(new MechanicalUnit(controller, moc, unit));
				return new MechanicalUnitCollection(units);
			}
		}
	}

	public class MechanicalUnitCollection : IEnumerable
	{
		private readonly List<MechanicalUnit> units;

		internal MechanicalUnitCollection(List<MechanicalUnit> units)
		{
			this.units = units;
		}

		public IEnumerator GetEnumerator()
		{
			return units.GetEnumerator();
		}
	}

	public class MechanicalUnit
	{
		private readonly Controller controller;

		internal MechanicalUnit(Controller controller, Domain moc, Instance unit)
		{
			this.controller = controller;
			Name = (string)unit["name"];
			Model = string.Empty;
			string robot = (string)unit["use_robot"];
			if (robot.Length > 0)
			{
				Type = MechanicalUnitType.Robot;
				Instance robotInstance = moc["ROBOT"][robot];
				Model = (string)robotInstance["use_robot_type"];
				NumberOfAxes = CountAttributes(robotInstance, "use_joint_");
			}
			else if (((string)unit["use_single_0"]).Length > 0)
			{
				Type = MechanicalUnitType.SingleAxis;
				NumberOfAxes = CountAttributes(unit, "use_single_");
			}
		}

		private static int CountAttributes(Instance instance, string prefix)
		{
			int count = 0;
			while (((string)instance[prefix + count]).Length > 0)
				count++;
			return count;
		}

		public string Name { get; private set; }
		public MechanicalUnitType Type { get; private set; }
		public string Model { get; private set; }
		public int NumberOfAxes { get; private set; }

		/// <summary>
		/// A robot's six values fill RobAx; a single axis's one value goes to Eax_a. Without a
		/// position the robot axes read 0 and Eax_a 9E9.
		/// </summary>
		public JointTarget GetPosition()
		{
			var target = new JointTarget();
			target.ExtAx.Eax_a = 9E9f;
			string position = VirtualControllerFiles.Setting(controller.Url, "Position." + Name);
			if (position.Length == 0)
				return target;
			float[] values = Array.ConvertAll(position.Split(','), v => float.Parse(v.Trim(), CultureInfo.InvariantCulture));
			if (Type == MechanicalUnitType.SingleAxis)
			{
				target.ExtAx.Eax_a = values[0];
				return target;
			}
			target.RobAx.Rax_1 = values[0];
			target.RobAx.Rax_2 = values[1];
			target.RobAx.Rax_3 = values[2];
			target.RobAx.Rax_4 = values[3];
			target.RobAx.Rax_5 = values[4];
			target.RobAx.Rax_6 = values[5];
			return target;
		}
	}
}
