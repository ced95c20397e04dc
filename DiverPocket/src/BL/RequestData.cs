/*
 * Holds the values asked from the user about a logger: its type id, the pressure and conductivity
 * range, reference and unit, and a location. InitializeData sets the "not given" defaults and is
 * run both by the constructor and by IncompleteDataController.Clear.
 */
namespace DiverPocket.BL {

  public class RequestData {
    private int    m_typeId;
    private double m_pressure;
    private double m_pressureReference;
    private string m_pressureUnit;
    private double m_conductivity;
    private double m_conductivityReference;
    private string m_conductivityUnit;
    private string m_location;

    public RequestData()
    {
      InitializeData();
    }

    /// <summary>
    /// Type id and both ranges reset to -1 and both references to 0, so a reference of 0 looks the
    /// same whether it was entered or never set.
    /// </summary>
    public void InitializeData()
    {
      m_typeId = -1;
      m_pressure = -1;
      m_pressureReference = 0;
      m_pressureUnit = string.Empty;
      m_conductivity = -1;
      m_conductivityReference = 0;
      m_conductivityUnit = string.Empty;
      m_location = string.Empty;
    }

    public int TypeId
    {
      get { return m_typeId; }
      set { m_typeId = value; }
    }

    public double PressureReference
    {
      get { return m_pressureReference;  }
      set { m_pressureReference = value; }
    }

    /// <summary>
    /// Backed by m_pressure; ConductivityRange is backed the same way by m_conductivity.
    /// </summary>
    public double PressureRange
    {
      get { return m_pressure; }
      set { m_pressure = value; }
    }

    public string PressureUnit
    {
      get { return m_pressureUnit; }
      set { m_pressureUnit = value; }
    }

    public double ConductivityReference
    {
      get { return m_conductivityReference; }
      set { m_conductivityReference = value; }
    }

    public double ConductivityRange
    {
      get { return m_conductivity; }
      set { m_conductivity = value; }
    }

    public string ConductivityUnit
    {
      get { return m_conductivityUnit; }
      set { m_conductivityUnit = value; }
    }

    public string Location
    {
      get { return m_location; }
      set { m_location = value; }
    }
  }
  
}
