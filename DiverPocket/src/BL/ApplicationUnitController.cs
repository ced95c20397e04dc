/*
 * Loads each unit category and the current unit choices from the database once, into a singleton
 * that the presentation layer reads. Categories must be loaded before selections, because each
 * stored ID is resolved by searching its category's table. SaveApplicationUnits updates four of
 * the six choices in memory and writes all six IDs back, keeping the conductivity and FlowMan
 * choices as loaded.
 */
using System.Data;
using Telnetia.DiverPocket.DB;

namespace DiverPocket.BL
{	
	/// <summary>
	/// Exposes all units available & current selected unit to the presentation layer.
	/// 
	/// Make DataTable Accessible From DataAccessLayer+Make A Class From The Above DataTable Collection
	/// </summary>
	internal class ApplicationUnitController
	{
		private static ApplicationUnitController applicationUnitController;

		private ApplicationUnitCollectionInOneCategory lengthUnits;
		private ApplicationUnitCollectionInOneCategory diverPressureUnits;
		private ApplicationUnitCollectionInOneCategory temperatureUnits;
		private ApplicationUnitCollectionInOneCategory barometricPressureUnits;
		private ApplicationUnitCollectionInOneCategory conductivityUnits;
		private ApplicationUnitCollectionInOneCategory flowmanUnits;

		private ApplicationUnitSelections currentApplicationUnits;


		private DataDB db;

		static ApplicationUnitController()
		{
		}

		/// <summary>
		/// Protected, so instances come only from GetInstance or a subclass; units are loaded first
		/// because the selections look up IDs in them.
		/// </summary>
		protected ApplicationUnitController()
		{
			db = DataDB.GetInstance();

			this.LoadAllUnits();
			this.GetApplicationUnitSelections();
		}

		/// <summary>
		/// The first call builds the instance and reads the database; later calls return the cached
		/// instance without reloading the unit tables.
		/// </summary>
		public static ApplicationUnitController GetInstance()
		{
			if(applicationUnitController == null)
			{
				applicationUnitController = new ApplicationUnitController();
			}
			return applicationUnitController;
		}

		public ApplicationUnitCollectionInOneCategory LengthUnits
		{
			get{ return lengthUnits;}
		}

		public ApplicationUnitCollectionInOneCategory DiverPressureUnits
		{
			get{ return diverPressureUnits;}
		}

		public ApplicationUnitCollectionInOneCategory TemperatureUnits
		{
			get{ return temperatureUnits;}
		}

		public ApplicationUnitCollectionInOneCategory BarometricPressureUnits
		{
			get{ return barometricPressureUnits;}
		}

		public ApplicationUnitCollectionInOneCategory ConductivityUnits
		{
			get{ return conductivityUnits;}
		}

		public ApplicationUnitCollectionInOneCategory FlowmanUnits
		{
			get{ return flowmanUnits;}
		}

		public bool SaveApplicationUnits(int nLengthUnitID,
							int nDiverPressureUnitID,
							int nTemperatureUnitID,
							int nBarometricPressureUnitID)
		{
			// Each ID is looked up in its own category, and an ID not present gives null.
			currentApplicationUnits.LengthUnit = this.lengthUnits.GetApplicationUnit(nLengthUnitID);
			currentApplicationUnits.DiverPressureUnit = this.diverPressureUnits.GetApplicationUnit(nDiverPressureUnitID);
			currentApplicationUnits.TemperatureUnit = this.temperatureUnits.GetApplicationUnit(nTemperatureUnitID);
			currentApplicationUnits.BarometricPressureUnit = this.barometricPressureUnits.GetApplicationUnit(nBarometricPressureUnitID);

			//just use the default conductivity and flowman selections, when save the units. no change from user
			db.SaveApplicationUnits(currentApplicationUnits.LengthUnit.UnitID,
									currentApplicationUnits.DiverPressureUnit.UnitID,
									currentApplicationUnits.TemperatureUnit.UnitID,
									currentApplicationUnits.BarometricPressureUnit.UnitID,
									currentApplicationUnits.ConductivityUnit.UnitID,
									currentApplicationUnits.FlowmanUnit.UnitID);
			// The result is true whenever the method returns.
			return true;
		}

		/// <summary>
		/// Load All Available Units from the database
		/// </summary>
		private void LoadAllUnits()
		{
			// Each category gets a fresh DataTable, because the collection keeps and extends the
			// table it is given.
			DataTable dt = new DataTable();
			db.GetAllLengthUnits(dt);
			this.lengthUnits = new ApplicationUnitCollectionInOneCategory(dt);

			dt = new DataTable();
			db.GetAllDiverPressureUnits(dt);
			this.diverPressureUnits = new ApplicationUnitCollectionInOneCategory(dt);

			dt = new DataTable();
			this.db.GetAllTemperatureUnits(dt);
			this.temperatureUnits = new ApplicationUnitCollectionInOneCategory(dt);

			dt = new DataTable();
			this.db.GetAllBarometricPressureUnits(dt);
			this.barometricPressureUnits = new ApplicationUnitCollectionInOneCategory(dt);

			dt = new DataTable();
			this.db.GetAllConductivityUnits(dt);
			this.conductivityUnits = new ApplicationUnitCollectionInOneCategory(dt);

			dt = new DataTable();
			this.db.GetAllFlowmanUnits(dt);
			this.flowmanUnits = new ApplicationUnitCollectionInOneCategory(dt);
		}

		/// <summary>
		/// This method gets the current unit selections in DB
		/// </summary>
		private void GetApplicationUnitSelections()
		{
			// If the database does not set an ID it stays -1, and its lookup returns null unless a
			// unit has ID -1.
			int lengthUnitID = -1;
			int diverPressureUnitID = -1;
			int temperatureUnitID = -1;
			int barometricPressureUnitID = -1;
			int conductitityUnitID = -1;
			int flowmanUnitID = -1;
			this.db.GetApplicationUnits(ref lengthUnitID,
										ref diverPressureUnitID,
										ref temperatureUnitID,
										ref barometricPressureUnitID,
										ref conductitityUnitID,
										ref flowmanUnitID );

			// Selections are resolved into full ApplicationUnit objects, so callers get the export
			// and GUI names and not only IDs.
			this.currentApplicationUnits = new ApplicationUnitSelections();

			this.currentApplicationUnits.LengthUnit = this.lengthUnits.GetApplicationUnit(lengthUnitID);
			this.currentApplicationUnits.DiverPressureUnit = this.diverPressureUnits.GetApplicationUnit(diverPressureUnitID);
			this.currentApplicationUnits.TemperatureUnit = this.temperatureUnits.GetApplicationUnit(temperatureUnitID);
			this.currentApplicationUnits.BarometricPressureUnit = this.barometricPressureUnits.GetApplicationUnit(barometricPressureUnitID);
			this.currentApplicationUnits.ConductivityUnit = this.conductivityUnits.GetApplicationUnit(conductitityUnitID);
			this.currentApplicationUnits.FlowmanUnit = this.flowmanUnits.GetApplicationUnit(flowmanUnitID);
		}

		/// <summary>
		/// Returns the live object, so changes made by SaveApplicationUnits are visible through it.
		/// </summary>
		public ApplicationUnitSelections CurrentApplicationUnits
		{
			get{ return currentApplicationUnits;}
		}
	}
}
