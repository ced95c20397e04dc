/*
 * Represents one attached logger by pairing a connection with a type-specific implementation
 * object, to which every device read, write and command is delegated. The constructor opens with a
 * SerialConnection and a LoggerImpDefault; Init has that implementation read the type ID and then
 * replaces it with the class CreateLoggerImp picks for that ID, built on the same connection. The
 * Read and Write methods cut the fixed-width strings the implementation returns into cached
 * fields, which the properties expose. The static and instance Is/Does/Has methods sort type IDs
 * into feature groups, and some parsing steps branch on these groups.
 */
using System;

namespace DiverPocket.BL
{
	/// <summary>
	/// Summary description for Logger.
	/// </summary>
	public class Logger
	{
		#region >Public Methods<

		/// <summary>
		/// The default implementation is only a first step: it is what ReadTypeID talks to before
		/// Init swaps in the type-specific class, so a Logger that is never Init-ed keeps working
		/// through LoggerImpDefault.
		/// </summary>
		public Logger()
		{
			try
			{
                conn = new SerialConnection();
                loggerImp = new LoggerImpDefault(conn);
			}
			catch (Exception exp)
			{
				throw exp;
			}
		}

        #endregion >Public Methods<

		#region >Public Properties<
		public bool LowBattery
		{
			get{return lowBattery;}
		}

		public ILoggerConnection LoggerConnection
		{
			get
			{
                return this.conn;
			}

			// The new connection goes both to the current implementation and to the field, so any
			// implementation that CreateLoggerImp builds later also uses it.
			set
			{
                this.conn = value;
                this.loggerImp.LoggerConnection = conn;
			}

		}

		public int Capacity
		{
			get{return loggerImp.Capacity;}
		}

		public int TypeID
		{
			get
			{
				return loggerImp.TypeID;
			}
            set
            {
                loggerImp.TypeID = value;
            }
		}

		public int LoggerID
		{
			get
			{
				return this.loggerID;
			}
			set
			{
				this.loggerID = value;
			}
		}


		public int ProjectID
		{
			get
			{
				return this.projectID;
			}
			set
			{
				this.projectID = value;
			}
		}

		public string SerialNumber
		{
			get
			{
				return this.serialNumber;
			}
			set
			{
				this.serialNumber = value;
			}

		}

		public string Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}

		public string SampleRate
		{
			get
			{
				return this.sampleRate;
			}
		}

		public string SampleMethod
		{
			get
			{
				return this.sampleMethod;
			}
		}

		public LoggerStatus Status
		{
			get
			{
				// The status field starts as null and is only set by ReadStatusAndMemory, Start,
				// StartInFuture or Stop, so one of these must run before this getter. A value
				// beginning with "START" gives Started and one beginning with "STOP" gives
				// Stopped. Any other text, such as "FUTURE...", falls through to FutureStart.
				if (status.Substring(0,5) == "START")
				{
					return LoggerStatus.Started;
				}
				else if (status.Substring(0,4) == "STOP")
				{
					return LoggerStatus.Stopped;
				}
				else
				{
					return LoggerStatus.FutureStart;
				}
			}
		}

		public string MemoryLeft
		{
			get
			{
				return this.memoryLeft;
			}
		}

		public int AltitudeValue
		{
			get
			{
				return this.altitudeValue;
			}
		}

		public string AltitudeUnit
		{
			get
			{
				return this.altitudeUnit;
			}
		}

		public double PressureRangeValue
		{
			get
			{
				return this.pressureRangeValue;
			}
            set
            {
                this.pressureRangeValue = value;
            }
		}

		public string PressureRangeUnit
		{
			get
			{
				return this.pressureRangeUnit;
			}
            set
            {
                this.pressureRangeUnit = value;
            }
		}

		public string ConductivityRangeUnit
		{
			get
			{
				return this.m_conductivityRangeUnit;
			}
            set
            {
                this.m_conductivityRangeUnit = value;
            }
		}

		public double ConductivityRange
		{
			get
			{
				return this.m_conductivityRangeValue;
			}
            set
            {
                this.m_conductivityRangeValue = value;
            }
		}

		public string ConductivityType
		{
			get
			{
				return this.m_conductivityType;
			}
            set
            {
                this.m_conductivityType = value;
            }
		}

		public int BatteryUsed
		{
			get
			{
				return this.batteryUsed;
			}
		}

		public string Clock
		{
			get
			{
				return this.clock;
			}
			set
			{
				this.clock = value;
			}
		}

		public string LoggerTypeName
		{ 
			get
			{
				// The name is looked up through the LoggerController singleton each time, keyed by
				// the type ID the current implementation reports; it is not cached here.
				return  (LoggerController.GetInstance()).GetLoggerNameByType(loggerImp.TypeID); 
			}
		}

		public string InstrumentNumber
		{
			get
			{
				return this.instrumentNumber;
			}
		}
	

		#endregion >Public Properties<

		#region >Public Methods<
	
        /// <summary>
        /// Init must come first, because every later read goes through loggerImp and the
        /// conductivity and pressure parsing branch on TypeID. The method always returns true, so a
        /// failed read shows up only as an exception from the step that failed.
        /// </summary>
        public bool ReadSettings()
        {
            this.Init();
            this.ReadBatteryVoltage();
            this.ReadSerialNumberAndBatteryAndInstrumentNumber();
            this.ReadLocation();
            this.ReadSampleRate();
            this.ReadSampleMethod();
            this.ReadStatusAndMemory();
            this.ReadAltitude();
            this.ReadPressureRange();
            this.ReadConductivityRange();

            return true;
        }

        /// <summary>
        /// TypeID reads loggerImp.TypeID, so after the swap every type test asks the newly created
        /// implementation.
        /// </summary>
        private void Init()
        {
            this.ReadTypeID();
            this.loggerImp = CreateLoggerImp(this.TypeID);
        }

        public void ReadBatteryVoltage()
        {
            this.lowBattery = loggerImp.LowBatterVoltage();
        }

        /// <summary>
        /// A lighter form of ReadSettings: it refreshes only the type, location, serial number,
        /// battery count and instrument number, and leaves the other cached fields as they were.
        /// </summary>
        public void CheckLogger()
        {
            this.Init();
            this.ReadLocation();
            this.ReadSerialNumberAndBatteryAndInstrumentNumber();
            
        }

        public void ReadTypeID()
        {
            loggerImp.ReadType();
        }


        /// <summary>
        /// The reply is cut by fixed positions: characters 2-3 are parsed as a base-10 battery
        /// count, 5-9 are the serial number and 16-35 are the instrument number. A reply shorter
        /// than 36 characters throws ArgumentOutOfRangeException, and non-digits at 2-3 throw
        /// FormatException.
        /// </summary>
        public void ReadSerialNumberAndBatteryAndInstrumentNumber()
        {
            string serialFromLogger = loggerImp.ReadSerialNumberAndBatteryAndInstrumentNumber();
            this.serialNumber = serialFromLogger.Substring(5,5);
            this.batteryUsed = Convert.ToInt32(serialFromLogger.Substring(2,2),10);
            this.instrumentNumber = serialFromLogger.Substring(16, 20);
        }

        public void ReadLocation()
        {
            this.location = loggerImp.ReadLocation().Trim();
        }

        public void ReadSampleRate()
        {
            this.sampleRate = loggerImp.ReadSampleRate();
        }

        public void ReadSampleMethod()
        {
            this.sampleMethod = loggerImp.ReadSampleMethod();
        }

        public void ReadStatusAndMemory()
        {
            // Characters 0-12 form the status text that the Status property reads, character 13 is
            // skipped and 14-19 hold the memory text, so the reply must be at least 20 characters
            // long.
            string statusAndMemoryFromLogger = loggerImp.ReadStatusAndMemory();
            this.status = statusAndMemoryFromLogger.Substring(0, 13);
            this.memoryLeft = statusAndMemoryFromLogger.Substring(14, 6);
        }

        public void ReadAltitude()
        {
            string strAltitudeFromLogger = loggerImp.ReadAltitude();
            GetAltitudeValueAndAltitudeUnit(strAltitudeFromLogger);
        }

        private void GetAltitudeValueAndAltitudeUnit(string strAltitude)
        {
            // An empty or all-blank reply clears the altitude to 0 and "" rather than failing.
            // Otherwise the first 10 characters are a base-10 integer and the next 6 are the unit;
            // for example, "        25" followed by "abc   " gives 25 and "abc". A non-blank reply
            // shorter than 16 characters throws.
            if (strAltitude.Trim() == "")
            {
                this.altitudeUnit = "";
                this.altitudeValue = 0;
            }
            else
            {
                this.altitudeValue = Convert.ToInt32(strAltitude.Substring(0, 10).Trim(), 10);
                this.altitudeUnit = strAltitude.Substring(10, 6).Trim();
            }
        }

        public void ReadPressureRange()
        {
            string pressureRangeFromLogger = loggerImp.ReadPressureRange();
            // The value is parsed with the number format CultureManager supplies rather than the
            // current culture; the layout is the same 10-character value and 6-character unit as
            // altitude.
            this.pressureRangeValue = Convert.ToDouble(pressureRangeFromLogger.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter);
            this.pressureRangeUnit = pressureRangeFromLogger.Substring(10, 6).Trim();
            // This must run after parsing because it needs both the parsed value and the TypeID
            // that Init set.
            this.pressureRangeValue = AdjustPressureRangeOnGUIForNewTDDiver(this.pressureRangeValue);
        }

        private void ReadConductivityRange()
        {
            string strConductivityRange = loggerImp.ReadConductivityRange();
            GetConductivityRangeValueAndUnit(strConductivityRange);
        }

        private void GetConductivityRangeValueAndUnit(string conductivityRange)
        {
            // Only the CTD types (9, 12, 17) parse the reply. For every other type the fields are
            // reset to "" and 0.0, so values left from an earlier reading do not survive, even
            // though the device is still queried.
            if (this.IsCTDDiver())
            {
                this.m_conductivityRangeValue = Convert.ToDouble(conductivityRange.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter);
                this.m_conductivityRangeUnit = conductivityRange.Substring(10, 6).Trim();
            }
            else
            {
                this.m_conductivityRangeUnit = "";
                m_conductivityRangeValue = 0.0D;

            }
        }

        private double AdjustPressureRangeOnGUIForNewTDDiver(double nLoggerPressureRangeValue)
        {
            // Only types 14, 15, 16 and 17 are adjusted; every other type returns the device value
            // unchanged.
            if (this.IsNewTDDiver() || this.Is17CTD())
            {
                int nDefaultOffset = 750;
                int nMatchingRangeOffset = 600;
                int nMatchingPressureRange = 750;

                double nPressureRange = nLoggerPressureRangeValue;
                // The cast truncates before the comparison. For example, 750 or 750.9 both match
                // and lose 600, giving 150 or 150.9, while 1000 loses the default 750 and becomes
                // 250.
                if ((int)nPressureRange == nMatchingPressureRange)
                {
                    nPressureRange = nPressureRange - nMatchingRangeOffset;
                }
                else
                {
                    nPressureRange = nPressureRange - nDefaultOffset;
                }


                return nPressureRange;
            }
            else
            {
                return nLoggerPressureRangeValue;
            }
        }

		public ActualValueCollection DownloadActualData()
		{
            return this.loggerImp.DownloadActualData();
		}

        public bool GetLoggerDataM80(out byte[] byteLoggerDataM80, int nOffset, out int nActualSize, out bool bDataEnd)
        {
            return loggerImp.ReadDataM80(out byteLoggerDataM80, nOffset, out nActualSize, out bDataEnd);
        }

        public bool ReadRowInCalibrationHistoryTable(out byte[] byteLoggerDataM40, int nOffset)
        {
            return loggerImp.ReadRowInCalibrationHistoryTable(out byteLoggerDataM40, nOffset);
        }

        public bool ReadCellInCalibrationReferenceTable(out string strCalibrationCell, int nRow, int nColumn)
        {
            return loggerImp.ReadCellInCalibrationReferenceTable(out strCalibrationCell, nRow, nColumn);
        }

        public bool StartCalibration(string strCalibrationStart)
        {
            return loggerImp.StartCalibration(strCalibrationStart);
        }

        public bool ReadTemperature(out string strTemperature)
        {
            return loggerImp.ReadTemperature(out strTemperature);
        }

        public bool ReadTemperature(out double temperatureValue, out string temperatureUnit)
        {
            return loggerImp.ReadTemperature(out temperatureValue, out temperatureUnit);
        }
    
        public bool ReadCalibrationValue(out string strCalibrationValue)
        {
            return loggerImp.ReadCalibrationValue(out strCalibrationValue);
        }

        public bool ReadNewSamplingMethodClusters(out byte[] byteClusters)
        {
            return loggerImp.ReadNewSamplingMethodClusters(out byteClusters);
        }

        public bool ReadNewSamplingMethodDisplayName(out string strDisplayName)
        {
            return loggerImp.ReadNewSamplingMethodDisplayName(out strDisplayName);
        }

		public void WriteAltitude(string altitudeValue, string altitudeUnit)
		{
            // Padding gives the 10-plus-6 layout that GetAltitudeValueAndAltitudeUnit expects.
            // PadRight never truncates, so longer input is sent as it is.
            altitudeValue = altitudeValue.PadRight(10,' ');
            altitudeUnit = altitudeUnit.PadRight(6,' ');
            string altitudeFromLogger = loggerImp.WriteAltitude(altitudeValue + altitudeUnit);
            // The cache is filled from the device's reply to the write, not from the arguments, so
            // it reflects what the logger accepted.
            GetAltitudeValueAndAltitudeUnit(altitudeFromLogger);

			// 2. Make written altitude work.
			loggerImp.MakeWrittenAltitudeWork();
		}

        public void WriteSampleRate(string strSampleRate)
        {
            // As with WriteLocation and WriteSampleMethod, the cached value is whatever the
            // implementation returns, not the argument.
            this.sampleRate = loggerImp.WriteSampleRate(strSampleRate);
        }

        public void WriteLocation(string strLocation)
        {
            this.location = loggerImp.WriteLocation(strLocation).Trim();
        }

        public void WriteSampleMethod(string strSampleMethod)
        {
            this.sampleMethod = loggerImp.WriteSampleMethod(strSampleMethod);
        }

        public void WriteNewSamplingMethodClusters(byte[] byteValues)
        {
            loggerImp.WriteNewSamplingMethodClusters(byteValues);
        }

        public void WriteNewSamplingMethodDisplayName(string strDisplayName)
        {
            loggerImp.WriteNewSamplingMethodDisplayName(strDisplayName);
        }

        public bool WriteCellInCalibrationReferenceTable(string strCalibrationCell, int nRow, int nColumn)
        {
            return loggerImp.WriteCellInCalibrationReferenceTable(strCalibrationCell, nRow, nColumn);
        }

        public bool Start()
        {
            // The returned text becomes the status field that the Status property interprets.
            // Start, StartInFuture and Stop always return true.
            this.status = loggerImp.Start();
            return true;
        }

        public bool StartInFuture(DateTime dtFutureDateTime)
        {
            this.status = loggerImp.StartInFuture(dtFutureDateTime);
            return true;
        }

        public bool Stop()
        {
            this.status = loggerImp.Stop();
            return true;
        }

        public bool SyncClock(DateTime dateTime)
        {
            // The cached clock field is not updated here; GetClock reads the time from the device
            // instead.
            loggerImp.SyncClock(dateTime);
            return true;
        }

        public string GetClock()
        {
            return loggerImp.GetClock();
        }

        public bool Connect()
        {
           // Connect and Disconnect act on the connection directly, not through the
           // implementation.
           conn.Connect();
           return true;
        }

        public bool Disconnect()
        {
            conn.Disconnect();
            return true;
        }

        public LoggerImp CreateLoggerImp(int nTypeID)
        {
            // Types 6, 7, 9, 10 and 12-17 each get their own class. Any other value, including 8,
            // 11 or an unread type, falls back to LoggerImpDefault. Every instance is built on the
            // current conn field.
            switch (nTypeID)
            {
                case 6:
                    return new LoggerImp06(conn);
                case 7:
                    return new LoggerImp07(conn);
                case 9:
                    return new LoggerImp09(conn);
                case 10:
                    return new LoggerImp10(conn);
                case 12:
                    return new LoggerImp12(conn);
                case 13:
                    return new LoggerImp13(conn);
                case 14:
                    return new LoggerImp14(conn);
                case 15:
                    return new LoggerImp15(conn);
                case 16:
                    return new LoggerImp16(conn);
                case 17:
                    return new LoggerImp17(conn);
                default:
                    return new LoggerImpDefault(conn);
            }
        }

        public bool IsOldTDDiver()
        {
            // The instance type tests all read TypeID from loggerImp, so they only give
            // type-specific answers after Init has run.
            if (this.TypeID == 10)
            {
                return true;
            }
            else
            { 
                return false; 
            }
        }

        /// <summary>
        /// The static overloads let callers classify a stored type ID without a connected Logger.
        /// </summary>
        public static bool Is17CTD(int nTypeID)
        {
            if (nTypeID == 17)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Is17CTD()
        {
            if (this.TypeID == 17)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        
        public bool IsNewTDDiver()
        {
            return IsNewTDDiverInternal(this.TypeID);
        }

        public static bool IsNewTDDiver(int nTypeID)
        {
            return IsNewTDDiverInternal(nTypeID);
        }
        
        private static bool IsNewTDDiverInternal(int nTypeID)
        {
            // Types 14, 15 and 16; IsMiniDiver picks out 14 and IsMicroOrCeraDiver picks out 15
            // and 16 from this group.
            if (nTypeID == 14 || nTypeID == 15 || nTypeID == 16)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsMicroOrCeraDiver()
        {
            if ((this.TypeID == 15) || (this.TypeID == 16))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public bool IsMiniDiver()
        {
            if (this.TypeID == 14)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public bool Is12CTD()
        {
            if (this.TypeID == 12)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsCTDDiver()
        {
            // This set (9, 12, 17) decides whether GetConductivityRangeValueAndUnit parses the
            // conductivity reply.
            if ((this.TypeID == 9) || (this.TypeID == 12) || (this.TypeID == 17))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsFlowManOrRainMan()
        {
            return IsFlowManOrRainManInternal(this.TypeID);
        }

        public static bool IsFlowManOrRainMan(int nTypeID)
        {
            return IsFlowManOrRainManInternal(nTypeID);
        }

        public static bool IsFlowMan(int nTypeID)
        {
            return IsFlowManInternal(nTypeID);
        }

        private static bool IsFlowManInternal(int nTypeID)
        {
            if (nTypeID == 13)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool IsFlowManOrRainManInternal(int nTypeID)
        {
            // True for 13 (via IsFlowManInternal) and for 6.
            if (IsFlowManInternal(nTypeID))
            {
                return true;
            }
            else if (nTypeID == 6)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public bool DoesDiverSupportAveragingSampleMethod()
        {
            return DoesDiverSupportAveragingSampleMethodInternal(this.TypeID);
        }

        public static bool IsSupportedDiverByDRALEMEX(int loggerTypeID)
        {
            // True for 7, 9, 10, 12, 14, 15, 16 and 17; types 6 and 13 and any unlisted ID give
            // false.
            if (loggerTypeID == 9 || loggerTypeID == 10 || loggerTypeID == 12 || loggerTypeID == 14 || loggerTypeID == 15 || loggerTypeID == 16 || loggerTypeID == 7 || loggerTypeID == 17)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public static bool DoesLoggerSupportAltitude(int loggerTypeID)
        {
            // This is a deny list, so 6 and any unlisted ID count as supporting altitude.
            if (loggerTypeID == 13 || loggerTypeID == 14 || loggerTypeID == 15 || loggerTypeID == 16 || loggerTypeID == 17)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool DoseLoggerSupport2BytesCharacter()
        {
            bool retVal = false;
            // True for types 14, 15, 16 and 17.
            if (this.TypeID == 17 || this.TypeID == 16 || this.TypeID == 14 || this.TypeID == 15)
            {
                retVal = true;
            }
            return retVal;
        }

        private static bool DoesDiverSupportAveragingSampleMethodInternal(int nTypeID)
        {
            // True for 15, 16 and 17.
            if (nTypeID == 15 || nTypeID == 16 || nTypeID == 17)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		/// <summary>
		/// Retrieves whether the diver supports half second sample rate.
		/// </summary>
		/// <param name="nTypeID">Type ID of the diver.</param>
		public static bool DoesDiverSupportHalfSecond(int nTypeID)
        {
			// Every ID except 12 and 17 gives true, including unknown ones.
			return nTypeID != 12 && nTypeID != 17;
		}

        /// <summary>
        /// Retrieves whether the diver supports altitude.
        /// </summary>
        /// <param name="nLoggerTypeID">Type ID of the diver.</param>
        /// <returns>Whether the diver supports altitude.</returns>
        public static bool HasAltitude(int nLoggerTypeID)
        {
            bool retVal = false;

            // Unlike DoesLoggerSupportAltitude, this is an allow list: only 7, 9, 10 and 12 give
            // true, and 6 or any unlisted ID gives false.
            switch (nLoggerTypeID)
            {
                case 6:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    retVal = false;
                    break;

                case 7:
                case 9:
                case 10:
                case 12:
                    retVal = true;
                    break;

                default:
                    retVal = false;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves parameter type at given parameter index.
        /// </summary>
        /// <param name="nLoggerTypeID">Type ID of logger.</param>
        /// <param name="nNthParameter">Parameter Index.</param>
        /// <returns>Parameter type.</returns>
        public static ParameterType GetParameterType(int nLoggerTypeID, int nNthParameter)
        {
            ParameterType parameterType = ParameterType.Unknown;

            // nNthParameter is zero-based. Type 6 gives Unknown at every index, and an index past
            // a type's last parameter also gives Unknown; for example, type 14 at index 2 gives
            // Unknown, while type 17 at index 2 gives Conductivity.
            switch (nLoggerTypeID)
            {
                case 7:
                    switch (nNthParameter)
                    {
                        case 0:
                            parameterType = ParameterType.DiverPressure;
                            break;
                        default:
                            parameterType = ParameterType.Unknown;
                            break;
                    }
                    break;
                case 6:
                    switch (nNthParameter)
                    {
                        case 0:
                            parameterType = ParameterType.Unknown;
                            break;
                        default:
                            parameterType = ParameterType.Unknown;
                            break;
                    }
                    break;
                case 9:
                case 12: // 12CTD
                case 17: // 17CTD
                    switch (nNthParameter)
                    {
                        case 0:
                            parameterType = ParameterType.DiverPressure;
                            break;
                        case 1:
                            parameterType = ParameterType.Temperature;
                            break;
                        case 2:	// Conductivity parameter
                            parameterType = ParameterType.Conductivity;
                            break;
                        default:
                            parameterType = ParameterType.Unknown;
                            break;
                    }
                    break;
                case 13: // FlowMan
                    switch (nNthParameter)
                    {
                        case 0:
                            parameterType = ParameterType.Flowman;
                            break;
                        default:
                            parameterType = ParameterType.Unknown;
                            break;
                    }
                    break;
                case 10: // Old TD
                case 14:
                case 15:
                case 16:
                    switch (nNthParameter)
                    {
                        case 0:
                            parameterType = ParameterType.DiverPressure;
                            break;
                        case 1:
                            parameterType = ParameterType.Temperature;
                            break;
                        default:
                            parameterType = ParameterType.Unknown;
                            break;
                    }
                    break;
                default:
                    parameterType = ParameterType.Unknown;
                    break;
            }

            return parameterType;
        }

        public string GetSerialNumber()
        {
            // Each call goes back to the device, so it also refreshes batteryUsed and
            // instrumentNumber.
            this.ReadSerialNumberAndBatteryAndInstrumentNumber();
            return this.serialNumber;
        }


		#endregion >Public Methods<

		#region >Private Fields<

		/// <summary>
		/// loggerID and projectID are only set through their properties, never by a device read.
		/// </summary>
		private int loggerID;
		private int projectID;
		private ILoggerConnection conn;
		/// <summary>
		/// Replaced by Init; every delegated call goes to whichever implementation is current at
		/// the time.
		/// </summary>
		private LoggerImp loggerImp;
        private string serialNumber;
		private string location;
		private string sampleRate;
		private string sampleMethod;
		/// <summary>
		/// Raw status text from the device; the Status property maps it to LoggerStatus.
		/// </summary>
		private string status;
		private string memoryLeft;
		private int altitudeValue;
		private string altitudeUnit;
		/// <summary>
		/// Holds the value after AdjustPressureRangeOnGUIForNewTDDiver, not the raw device value.
		/// </summary>
		private double pressureRangeValue;
		private string pressureRangeUnit;
		private double m_conductivityRangeValue;
		private string m_conductivityRangeUnit;
		private string m_conductivityType;
		private int batteryUsed;
		private string clock;
		private string instrumentNumber;
        private bool lowBattery;

		#endregion >Private Fields<

	}
}
