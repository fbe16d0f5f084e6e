/*
 * Holds one scripted event read from a map event file: number, name, type, script text and an
 * enabled flag that starts false.
 */
using UnityEngine;

public class MyEvent
{
		private int id;
		private string name;
		private byte type;
		private string script;
		private bool enable = false;
	
		public int Id
		{
				get { return id; }
				set { id = value; }
		}
		public string Name
		{
				get { return name; }
				set { name = value; }
		}
		public byte Type
		{
				get { return type; }
				set { type = value; }
		}
		public string Script
		{
				get { return script; }
				set { script = value; }
		}
		public bool Enable
		{
				get { return enable; }
				set { enable = value; }
		}
}
