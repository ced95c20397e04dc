namespace DiverPocket.BL
{
	/// <summary>
	/// Summary description for LoggerType.
	/// </summary>
	public class LoggerType
	{
		/// <summary>
		/// Mirrors a row of the logger type table.
		/// </summary>
		private int id;

		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		public int Id
		{
			get { return id;  }
			set { id = value; }
		}

		private string name;

		/// <summary>
		/// Gets or sets the logger type name.
		/// </summary>
		public string Name
		{
			get { return name;  }
			set { name = value; }
		}

		private bool supported;

		/// <summary>
		/// True if logger type is supported.
		/// </summary>
		public bool Supported
		{
			get { return supported;  }
			set { supported = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LoggerType()
		{
		}
	}
}
