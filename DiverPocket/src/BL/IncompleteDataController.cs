/*
 * Holds one shared session of state for asking the user for missing logger data: the current
 * RequestData, flags for whether data was asked for and whether the user cancelled, and free text
 * from the diver. Lookups of logger types, units, references and ranges are passed straight to the
 * single DataDB instance. ValidateReferenceRange converts a user-entered value into each stored
 * unit, compares it with the stored reference or range values, and clears AskedForData on a match.
 * Consumers subscribe to AskForTypeId, and RunAskForTypeId raises it.
 */
namespace DiverPocket.BL
{
  using System;
  using System.Text;
  using System.Data;

  using UnitConverter = Telnetia.Ms.Units.UnitConverter;
  using Telnetia.DiverPocket.DB;

  public class IncompleteDataController
  {
    public delegate void DoAskForTypeIdEvent(); 
    public event DoAskForTypeIdEvent AskForTypeId;
    private static IncompleteDataController m_incompleteDataController;

    private Telnetia.DiverPocket.DB.DataDB m_dataDB;
    private RequestData m_requestData;
    private bool m_closeDirectly;
    private bool m_AskedForData;
    private string m_informationFromDiver;

    /// <summary>
    /// Protected so outside code goes through GetInstance; each instance starts with a freshly
    /// initialized RequestData.
    /// </summary>
    protected IncompleteDataController()
    {
      m_dataDB = Telnetia.DiverPocket.DB.DataDB.GetInstance();
      m_requestData = new RequestData();
    }

    public static IncompleteDataController GetInstance()
    {
      if (m_incompleteDataController == null)
        m_incompleteDataController = new IncompleteDataController();
      return m_incompleteDataController;
    }

    public bool AskedForData
    {
      get { return m_AskedForData; }
      set { m_AskedForData = value; }
    }

    public bool UserCancelSelection
    {
      get { return m_closeDirectly; }
      set { m_closeDirectly = value; }
    }

    public RequestData CurrentRequestData
    {
      get { return m_requestData; }
      set { m_requestData = value; }
    }

    public string InformationFromDiver
    {
      get { return m_informationFromDiver; }
      set { m_informationFromDiver = value; }
    }

    public DataTable GetDiverInformation()
    {
      // Uses the type id of the current request, which is -1 after Clear until something sets it.
      return m_dataDB.GetAllLoggerTypes(CurrentRequestData.TypeId);
    }

    /// <summary>
    /// Fills the caller's table in place rather than returning a new one; the conductivity variant
    /// below works the same way.
    /// </summary>
    public void GetAllDiverPressureUnits(DataTable dataTable)
    {
      m_dataDB.GetAllDiverPressureUnits(dataTable);
    }

    public void GetAllConductivityUnits(DataTable dataTable)
    {
      m_dataDB.GetAllConductivityUnits(dataTable);
    }

    public DataTable GetReferenceWithTypeIdAndParameterType(int typeId,
      int parameterType)
    {
      return m_dataDB.GetReferenceWithTypdIdAndParameterType(typeId,
        parameterType);
    }

    public DataTable GetRangeWithTypeIdAndParameterType(int typeId,
        int parameterType)
    {
      return m_dataDB.GetRangeWithTypeIdAndParameterType(typeId,
        parameterType);
    }

    /// <summary>
    /// Raises AskForTypeId only when a handler is subscribed; with none it does nothing.
    /// </summary>
    public void RunAskForTypeId()
    {
      if (AskForTypeId != null)
        AskForTypeId();
    }

    /// <summary>
    /// Resets the request fields and the cancel flag only; AskedForData and InformationFromDiver
    /// keep their values.
    /// </summary>
    public void Clear()
    {
      CurrentRequestData.InitializeData();
      m_closeDirectly = false;
    }

    public bool ValidateReferenceRange(ValueUnit valueUnit, int typeId,
      int parameterType, string name)
    {
      bool dataIsGoodEnough = false;

      // These two logger types skip the stored check entirely: the method reports success and
      // clears AskedForData.
      if (Logger.IsNewTDDiver(typeId) || Logger.Is17CTD(typeId))
      {
        m_incompleteDataController.AskedForData = false;
        return true;
      }

      // The name selects both the query and the column read below; any name other than "reference"
      // or "range" leaves this empty table, so the loop does not run and the result is false.
      DataTable dataTable = new DataTable();
      if (name.Equals("reference"))
        dataTable = GetReferenceWithTypeIdAndParameterType(typeId,
          parameterType);
      if (name.Equals("range"))
        dataTable = GetRangeWithTypeIdAndParameterType(typeId,
          parameterType);

      int rows = dataTable.Rows.Count;
      for (int i = 0; i < rows; i++)
      {
        double diverValue = Convert.ToDouble(dataTable.Rows[i][name].ToString());
        string diverUnit = dataTable.Rows[i]["parameter_unit"].ToString();
        // Stays -1 when parameterType is neither 1 nor 3, so only a stored value that rounds to -1
        // can match.
        double barPressure = -1.0D;

        if (parameterType == 1) // Pressure
          barPressure = UnitConverter.Pressure.Convert(valueUnit.Value,
            valueUnit.ExportUnit, diverUnit);

        if (parameterType == 3) // Conductivity
          barPressure = UnitConverter.Conductivity.Convert(valueUnit.Value,
            valueUnit.ExportUnit, diverUnit);

        // Both sides are rounded to whole numbers, so an entry converting to 10.4 matches a stored
        // 10, while 10.6 rounds to 11 and does not; one matching row is enough, though every row
        // is still checked.
        if (Math.Round(diverValue, 0) == Math.Round(barPressure, 0))
        {
          dataIsGoodEnough = true;
          continue;
        }
      }

      // With no match AskedForData is left as it was, not set.
      if (dataIsGoodEnough)
      {
        m_incompleteDataController.AskedForData = false;
      }

      return dataIsGoodEnough;
    }
  }
}
