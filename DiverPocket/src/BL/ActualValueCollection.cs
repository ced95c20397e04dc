/*
 * Holds the latest values read from a logger in a fixed-size array, one ParameterActualValue per
 * parameter with its value, unit, type and measurement time. Slots are filled through the indexer.
 * DTActualData turns the first Count slots into rows of one reused DataTable for display, and
 * enumeration walks the same slots in order.
 */
using System;
using System.Collections;
using System.Data;

namespace DiverPocket.BL
{
	/// <summary>
	/// To Save The Parameter Actual Values retrieved From The Logger
	/// </summary>
	public class ParameterActualValue
	{
		#region Members

			private string m_parameter;
			private ValueUnit m_valueUnit;
			private DateTime m_measurementDateTime;
			private ParameterType m_parameterType;
		#endregion
		#region Constructors
		
		/// <summary>
		/// The empty value is zero with an empty unit and an unknown type, stamped with the current
		/// local time.
		/// </summary>
		public ParameterActualValue()
		{
			m_parameter = "";
			m_valueUnit = new ValueUnit(0d, "");
			m_measurementDateTime = DateTime.Now;
			m_parameterType = ParameterType.Unknown;
		}

		public ParameterActualValue(string strParameter, 
					double nValue, string strUnit,
					DateTime dtmeasurementDateTime,
					ParameterType parameterType)
		{
			// The unit string is first replaced by what LoggerController returns for it and the
			// parameter type, then stored trimmed.
			strUnit = LoggerController.GetInstance().GetValidRangeUnitForActualData(strUnit , parameterType);
			m_parameter = strParameter;
			m_valueUnit = new ValueUnit(nValue, strUnit.Trim());
			m_measurementDateTime = dtmeasurementDateTime;
			m_parameterType = parameterType;
		}

		#endregion
		#region Properties

		public string Parameter
		{
			get{ return m_parameter;}
			set{m_parameter = value;}
		}


		public ParameterType ParameterType
		{
			get{ return m_parameterType;}
			set{m_parameterType = value;}
		}

		public ValueUnit ParameterValueUnit
		{
			get{ return m_valueUnit;}
			set{m_valueUnit = value;}

		}

		public DateTime MeasurementDateTime
		{
			get{ return m_measurementDateTime;}
			set{m_measurementDateTime = value;}
		}

		#endregion
	}

	/// <summary>
	/// To Save all parameter's actual values and measurement time
	/// </summary>
	public class ActualValueCollection : IEnumerable 
	{		
		private DataTable dtActualData;
		private ParameterActualValue[] actualValues;
		/// <summary>
		/// Bound used by Count, the indexer, enumeration and DTActualData.
		/// </summary>
		private int count = -1;

		private string m_monitoringPoint = string.Empty;

		/// <summary>
		/// Creates nSize slots that stay null until assigned, plus the four-column table that
		/// DTActualData refills.
		/// </summary>
		public ActualValueCollection(int nSize)
		{
			if(nSize <= 0)
			{
				count = 0;
			}

			count = nSize;			
			actualValues = new ParameterActualValue[nSize];
			dtActualData = new DataTable();
			dtActualData.Columns.Add("parameter", typeof(string));
			dtActualData.Columns.Add("value", typeof(decimal));
			dtActualData.Columns.Add("unit", typeof(string));
			dtActualData.Columns.Add("dateandtime", typeof(DateTime));			
		}

		public DataTable DTActualData
		{
			get
			{
				// Each read clears and refills the same table instance, so a table obtained
				// earlier also shows the latest values; every slot below Count must be set first.
				dtActualData.Clear();
				for(int i =0 ; i < count ; i ++)
				{
					DataRow row = dtActualData.NewRow();
					row[0] = actualValues[i].Parameter;
					// Rounds through an F3 string, so 12.34567 becomes 12.346; both steps use the
					// current culture, so the round trip agrees.
					row[1]= Convert.ToDecimal(actualValues[i].ParameterValueUnit.Value.ToString("F3"));
					row[2] = actualValues[i].ParameterValueUnit.GuiUnit;
					row[3] = actualValues[i].MeasurementDateTime;
					dtActualData.Rows.Add(row);
				}
				return dtActualData;
			}
		}

		/// <summary>
		/// Retrieve The Size Of The Collection.
		/// </summary>
		/// <remarks>
		/// No Checking is Done
		/// </remarks>
		public int Count
		{
			get{ return count;}
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			// Lets call the generator
			for(int i = 0 ; i < this.Count ; i ++ ) yield return actualValues[i];
		}

		#endregion

		public ParameterActualValue this[int nIndex]
		{
			// An index at or beyond Count reads null, and a write there is ignored.
			get{ if(nIndex < count) return actualValues[nIndex];  return null; }
			set{ if(nIndex < count) actualValues[nIndex] = value; }
		}

		/// <summary>
		/// For smart device only.
		/// </summary>
		public ValueUnit ActualValueAbsolutePressureInApplicationUnit
		{
			get
			{
				// Reads slot 0, so the absolute pressure must be stored first.
				return actualValues[0].ParameterValueUnit;
			}
		}

		public string MonitorintPoint
		{
			get{ return m_monitoringPoint;}
			set{ m_monitoringPoint = value;}
		}
	}
}
