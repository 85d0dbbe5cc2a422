/*
 * Provides two typed wrappers over CollectionBase, one for EPSBasicMechSingle and one for
 * EPSBasicMechRobot. Each member forwards to the inner List, and the indexer casts on read.
 * Indexing follows List rules, so an index outside 0 to Count - 1 throws
 * ArgumentOutOfRangeException, and Insert shifts later items up by one.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.EPS.Base
{
	public class EPSMechSingleCollection : System.Collections.CollectionBase
	  {
			 public Basic.EPSBasicMechSingle this[int index]
			 {
				 get
				 {
					 return (Basic.EPSBasicMechSingle)List[index];
				 }
				 set
				 {
					 List[index] = value;
				 }
			 }
			 //Add
			 public int Add(Basic.EPSBasicMechSingle value)
			 {

				 // Returns the zero-based index the item was stored at, which equals the Count
				 // before the call.
				 return List.Add(value);
			 }

			 //Index of
			 public int IndexOf(Basic.EPSBasicMechSingle value)
			 {
				 return List.IndexOf(value);
			 }

			 //Insert
			 public void Insert(int index, Basic.EPSBasicMechSingle value)
			 {
				 List.Insert(index, value);
			 }

			 //Remove
			 public void Remove(Basic.EPSBasicMechSingle value)
			 {
				 List.Remove(value);
			 }

			 //Contains
			 public bool Contains(Basic.EPSBasicMechSingle value)
			 {

				 return List.Contains(value);
			 }
	 }

	public class EPSMechRobotCollection : System.Collections.CollectionBase
	{
		public Basic.EPSBasicMechRobot this[int index]
		{
			get
			{
				return (Basic.EPSBasicMechRobot)List[index];
			}
			set
			{
				List[index] = value;
			}
		}
		//Add
		public int Add(Basic.EPSBasicMechRobot value)
		{

			return List.Add(value);
		}

		//Index of
		public int IndexOf(Basic.EPSBasicMechRobot value)
		{
			return List.IndexOf(value);
		}

		//Insert
		public void Insert(int index, Basic.EPSBasicMechRobot value)
		{
			List.Insert(index, value);
		}

		//Remove
		public void Remove(Basic.EPSBasicMechRobot value)
		{
			List.Remove(value);
		}

		//Contains
		public bool Contains(Basic.EPSBasicMechRobot value)
		{

			return List.Contains(value);
		}
	 }
}
