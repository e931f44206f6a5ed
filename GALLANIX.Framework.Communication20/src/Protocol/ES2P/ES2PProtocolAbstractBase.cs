using GALLANIX.Framework.Communication20.Crc;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using GALLANIX.Framework.Communication20.TransportLayer;
using System;
using System.Text;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    /// <summary>
    /// Adds abstract, sensor-specific parsed commands on top of ES2PProtocolBase. The non-abstract
    /// methods here have the same signatures as non-virtual ES2PProtocolBase methods, so they hide
    /// rather than override them. Which body runs depends on the static type of the reference used.
    /// </summary>
    public abstract class ES2PProtocolAbstractBase : ES2PProtocolBase
    {

        /// <summary>
        /// Builds its own connection handler from the transport layer. No metadata is passed, so
        /// the base falls back to DefaultSwitchParameterMetadata.
        /// </summary>
        public ES2PProtocolAbstractBase(ITransportLayer transportLayer, byte senderAddress, byte targetAddress, Interface.TransmissionType type): base(new ES2PProtocolConnectionHandler(transportLayer, senderAddress, targetAddress, type))
        {

        }

        public ES2PProtocolAbstractBase(IES2PProtocolConnectionHandler connectionHandler) : base(connectionHandler)
        {
        }

        /// <summary>
        /// This function set a output stream time
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetOutputStreamRepetitionFrequency_SF(ushort time)
        {
            // The inclusive 100 to 10000 check runs outside the try, so an out-of-range value
            // throws ES2PException instead of returning a failed result.
            if (time < 100 || time > 10000) {
                throw new ES2PException($"Invalid output stream time: {time}. Time must be 100 <= x <= 10000");
            }

            try
            {
                // D5 zero-pads to five digits: 250 is sent as "SF00250" and 10000 as "SF10000".
                var response = ConnectionHandler.CommandSender("SF" + String.Format("{0:D5}", time), 10);
                // IsSuccess means the exchange completed. Result is true only when the first
                // response byte is the ASCII character '0'.
                return new ES2PResult<bool>
                {
                    Result = response[0] == '0',
                    IsSuccess = true
                };
            }
            catch (Exception e)
            {
                // Clearing the buffers keeps a partial or late reply from being read as the answer
                // to the next command.
                ClearBuffers();
                return new ES2PResult<bool>
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = e
                };
            }
        }
        /// <summary>
        /// This function enables checksum for the communication.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> EnableChecksum_SC()
        {
            // If the handler already has checksum on, this returns success without sending
            // anything, so repeated calls cost no traffic.
            if (ConnectionHandler.CheckSumActive)
            {
                return new ES2PResult<bool>()
                {
                    Result = true,
                    IsSuccess = true
                };
            }
            try
            {
                // The same "SC" command enables with third argument 1 and disables with 2.
                var response = ConnectionHandler.CommandSender("SC", 10, 1);
                if (response[0] == '0')
                {
                    // The handler flag changes only on a '0' reply, so a rejected or failed
                    // command leaves the local checksum state as it was.
                    ConnectionHandler.CheckSumActive = true;
                }
                return new ES2PResult<bool>()
                {
                    Exception = null,
                    IsSuccess = true,
                    Result = response[0] == '0'
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }

        /// <summary>
        /// This function disables checksum for the communication.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> DisableChecksum_SC()
        {
            // Mirrors EnableChecksum_SC: no command is sent when checksum is already off locally.
            if (!ConnectionHandler.CheckSumActive) 
            {
                return new ES2PResult<bool>()
                {
                    Result =true,
                    IsSuccess = true
                };
            }
            try
            {
                var response = ConnectionHandler.CommandSender("SC", 10, 2);
                if (response[0] == '0')
                {
                    ConnectionHandler.CheckSumActive = false;
                }
                return new ES2PResult<bool>()
                {
                    Exception = null,
                    IsSuccess = true,
                    Result = response[0] == '0'
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }

        /// <summary>
        /// This function command changes the i2c node address.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetI2CNodeAddress_SA(int i2cAddress)
        {
            try
            {
                // The cast keeps only the low 8 bits: 300 becomes 44 and -1 becomes 255. The byte
                // is then sent as decimal text, e.g. "SA44".
                var address = (byte)i2cAddress;
                var response = ConnectionHandler.CommandSender($"SA{address}", 10);
                return new ES2PResult<bool>()
                {
                    Result = response[0] == '0',
                    IsSuccess = true
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }

        /// <summary>  
        /// This function to write a serial number into the sensor
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetSerialNumber_PS(SerialNoProdWeek serialNoProdWeek)
        {
            try
            {
                // The three fields are joined as plain decimal without padding, so their widths
                // depend on the digit count. Serial 123456, year 9, week 7 sends "PS12345697".
                var response = ConnectionHandler.CommandSender($"PS{serialNoProdWeek.SerialNo}{serialNoProdWeek.ProdYear}{serialNoProdWeek.ProdWeek}", 10);
                return new ES2PResult<bool>()
                {
                    Result = response[0] == '0',
                    IsSuccess = true
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }


        /// <summary>
        /// This function is used to read the stm uid
        /// </summary>
        /// <returns></returns>
        public ES2PResult<string> ReadStmUid_PU()
        {
            try
            {
                // Expects a 33-byte reply and decodes every returned byte as ASCII. On failure,
                // "NA" is the Result.
                var response = ConnectionHandler.CommandSender("PU", 33);
                var stmUid = Encoding.ASCII.GetString(response, 0, response.Length);
                return new ES2PResult<string>
                {
                    Result = stmUid,
                    IsSuccess = true
                };
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<string>
                {
                    Result = "NA",
                    IsSuccess = false,
                    Exception = e
                };
            }
        }

        
        /// <summary>
        /// This function gets the output type of the sensor.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<OutputType> GetOutputType_IO();

        /// <summary>  
        /// This function is used to get the current pwm frequency
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<PwmFrequency> GetPwmFrequency_IP();

        /// <summary>
        /// This function is used to get the measurement mode
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<TMeasurementMode> GetMeasurementMode_IM<TMeasurementMode>() where TMeasurementMode : System.Enum;

        /// <summary>
        /// This function is read the upper and lower threshold of the pwm output
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<PwmThreshold> GetPwmThresholdValues_IB();

        /// <summary>
        /// This function is read the sensor temperature
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<double> GetSensorTemperature_IC();

        /// <summary>
        /// This function read the current customer calibration dataset
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<TValue> GetCustomerCalibrationDataset_IK<TValue>() where TValue : ICalibrationValue;

        /// <summary>
        /// This function return a output value stream package
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<TValue> ReadOutputValue_RO<TValue>() where TValue : IOutputValue;

        /// <summary>
        /// This function enables the output stream that is send by the ES2-PM.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> EnableOutputStream_RE();

        /// <summary>
        /// this function disables the output stream which is sent by the ES2-P.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> DisableOutputStream_RE();


        /// <summary>
        /// This function sets the output type to the provided value in the parameters.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> SetOutputType_SO(OutputType outputType);

        /// <summary>
        /// This function sets the PWM output of the sensor.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> ChangePwmFrequency_SP(PwmFrequency frequency);

        /// <summary>
        /// This function restore the factory default settings.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> FactoryDefaultSettings_SI();

        /// <summary>
        /// This function sets the measurement mode.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> SetMeasurementMode_SM<TMeasurementMode>(TMeasurementMode mode) where TMeasurementMode : System.Enum;

        /// <summary>
        /// To set the thresholds for the pwm mode this function can be used.
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> SetPwmThreshold_SB(long lowerLimit, long upperLimit);

        /// <summary>
        /// This function sets the customer calibration dataset
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> SetCustomerCalibrationDataset_SK<TValue>(TValue value) where TValue : ICalibrationValue;

        /// <summary>
        /// This function allows to read the stored factory calibration values
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<TValue> ReadFactoryCalibration_PR<TValue>() where TValue : ICalibrationValue;

        /// <summary>
        /// This function can be used to overwrite the factory calibration
        /// </summary>
        /// <returns></returns>
        public abstract ES2PResult<bool> WriteFactoryCalibration_PW<TValue>(TValue value) where TValue : ICalibrationValue;
    }
}
