using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels.XCRX;

namespace ControlSoftware.Examples
{
    /// <summary>
    /// Example code showing how to integrate XCRXSwitchViewModel
    /// with XCRX_Base parameter read/write methods.
    /// </summary>
    public static class XCRXSwitchIntegrationExamples
    {
        /// <summary>
        /// Example 1: Generate commands from ViewModel and use them with device methods
        /// </summary>
        public static void Example1_GenerateCommandsFromViewModel()
        {
            // Create and configure ViewModel
            var viewModel = new XCRXSwitchViewModel();
            // Only the properties set here differ from a fresh view model; all others keep their
            // defaults when commands are generated.
            viewModel.SelectedSwitchModeOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchMode.SinglePoint;
            viewModel.SelectedSwitchLogicOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchLogic.NO;
            viewModel.SelectedSwitchHardwareTypeOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchHardwareType.PNP;
            viewModel.SwitchPoint_X = 500000;
            viewModel.SwitchPoint_Y = 450000;
            viewModel.SwitchTime_dS = 100;
            
            // Generate commands
            List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> commands = viewModel.GenerateSwitchCommands();
            
            // Commands are ready to be written
            foreach (var command in commands)
            {
                // Each command can be written individually or together
            }
        }
        
        /// <summary>
        /// Example 2: Write commands to XCRXM sensor using XCRX_Base.WriteSwitchParametersAsync
        /// This ViewModel is ONLY compatible with XCRXM sensors.
        /// </summary>
        public static async Task<bool> Example2_WriteSwitchCommandsToSensorAsync(
            XCRX_Base sensor,
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId switchId,
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchMode mode,
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchLogic logic)
        {
            // Create ViewModel with switch configuration
            var viewModel = new XCRXSwitchViewModel
            {
                SelectedSwitchModeOption = mode,
                SelectedSwitchLogicOption = logic
            };
            
            // Generate command objects
            List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> commands = viewModel.GenerateSwitchCommands();
            
            // An empty command list counts as failure and nothing is sent to the sensor.
            if (commands.Count == 0)
                return false;
            
            // Write all commands to XCRXM sensor
            return await sensor.WriteSwitchParametersAsync(switchId, commands);
        }
        
        /// <summary>
        /// Example 3: Read switch parameters from XCRXM and apply to ViewModel
        /// Only works with XCRXM sensors.
        /// </summary>
        public static async Task<bool> Example3_ReadSwitchParametersFromSensorAsync(
            XCRX_Base sensor,
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId switchId,
            XCRXSwitchViewModel targetViewModel)
        {
            // Any exception during the read is reported as false, the same as an empty result.
            try
            {
                // Read switch parameters from XCRXM device (returns List<ISwitchParameterValue>)
                List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> commands = 
                    await sensor.ReadSwitchParametersAsync(switchId);
                
                // When nothing is read the target view model is left unchanged.
                if (commands.Count == 0)
                {
                    return false;
                }
                
                // Apply commands to target ViewModel
                targetViewModel.ApplySwitchCommands(commands);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Example 4: Complete round-trip: configure on XCRXM, send, then verify
        /// Only works with XCRXM sensors.
        /// </summary>
        public static async Task<bool> Example4_ConfigureAndVerifyAsync(
            XCRX_Base sensor,
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId switchId)
        {
            // Writes, waits, reads back and compares all ten fields through VerifyConfiguration;
            // every failure path returns false.
            try
            {
                // Step 1: Create ViewModel with desired configuration
                var configViewModel = new XCRXSwitchViewModel();
                configViewModel.SelectedSwitchModeOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchMode.SinglePoint;
                configViewModel.SelectedSwitchLogicOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchLogic.NO;
                configViewModel.SelectedSwitchHardwareTypeOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchHardwareType.PNP;
                configViewModel.SwitchPoint_X = 500000;
                configViewModel.ResetPoint_X = 450000;
                configViewModel.SwitchTime_minP = 10000;
                configViewModel.SwitchTime_dS = 200;
                
                // Step 2: Generate and write commands to XCRXM
                List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> commands = configViewModel.GenerateSwitchCommands();
                // Unlike Example 2, an empty command list is not checked before writing.
                bool writeSuccess = await sensor.WriteSwitchParametersAsync(switchId, commands);
                
                if (!writeSuccess)
                {
                    return false;
                }
                
                // Step 3: Small delay to ensure device processes the command
                await Task.Delay(500);
                
                // Step 4: Read back from XCRXM to verify
                List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> readCommands = 
                    await sensor.ReadSwitchParametersAsync(switchId);
                
                // An empty readback counts as a mismatch.
                if (readCommands.Count == 0)
                {
                    return false;
                }
                
                // This view model is filled only from the readback, so fields the sensor does not
                // return keep their defaults and are compared as such.
                var verifyViewModel = new XCRXSwitchViewModel();
                verifyViewModel.ApplySwitchCommands(readCommands);
                
                // Step 5: Verify configuration matches
                return VerifyConfiguration(configViewModel, verifyViewModel);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Example 5: Working with multiple switches on XCRXM sensor (Switch 1 and Switch 2)
        /// </summary>
        public static async Task<bool> Example5_ConfigureBothSwitchesAsync(
            XCRX_Base sensor)
        {
            try
            {
                // Configure Switch 1
                var switch1ViewModel = new XCRXSwitchViewModel();
                switch1ViewModel.SelectedSwitchModeOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchMode.SinglePoint;
                switch1ViewModel.SelectedSwitchLogicOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchLogic.NC;
                switch1ViewModel.SwitchPoint_X = 600000;
                
                // Configure Switch 2
                var switch2ViewModel = new XCRXSwitchViewModel();
                switch2ViewModel.SelectedSwitchModeOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchMode.Window;
                switch2ViewModel.SelectedSwitchLogicOption = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchLogic.NO;
                switch2ViewModel.SwitchPoint_X = 400000;
                
                // Generate commands for each switch
                List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> switch1Commands = switch1ViewModel.GenerateSwitchCommands();
                List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> switch2Commands = switch2ViewModel.GenerateSwitchCommands();
                
                // Write both switches to XCRXM sensor
                var task1 = sensor.WriteSwitchParametersAsync(GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId.SW1, switch1Commands);
                // Both writes are started before either is awaited, so they run against the sensor
                // at the same time.
                var task2 = sensor.WriteSwitchParametersAsync(GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId.SW2, switch2Commands);
                
                // WhenAll rethrows the first failure, which the catch turns into false. Results
                // are read only after both tasks have completed, so Result does not block.
                await Task.WhenAll(task1, task2);

                return task1.Result && task2.Result;
            }
            catch (Exception ex)
            {
                // Write operations failed
                return false;
            }
        }
        
        /// <summary>
        /// Example 6: Using ViewModel with retry logic for XCRXM communication
        /// </summary>
        public static async Task<bool> Example6_WriteWithRetryAsync(
            XCRX_Base sensor,
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId switchId,
            List<GALLANIX.Framework.Communication20.Protocol.ES2P.Models.ISwitchParameterValue> commands,
            int maxRetries = 3)
        {
            // maxRetries counts total attempts: 3 means at most three writes with 100 ms pauses
            // between them. Zero or less writes nothing and returns false.
            int attempt = 0;
            while (attempt < maxRetries)
            {
                try
                {
                    attempt++;
                    
                    bool success = await sensor.WriteSwitchParametersAsync(switchId, commands);
                    
                    if (success)
                    {
                        return true; // Success
                    }
                    
                    // No pause after the last attempt.
                    if (attempt < maxRetries)
                    {
                        await Task.Delay(100);
                    }
                }
                catch (Exception ex)
                {
                    // An exception counts as one failed attempt and is retried like a false
                    // result.
                    if (attempt < maxRetries)
                    {
                        await Task.Delay(100);
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Helper method to verify that two ViewModels have the same configuration.
        /// XCRXM only
        /// </summary>
        private static bool VerifyConfiguration(XCRXSwitchViewModel expected, XCRXSwitchViewModel actual)
        {
            // Compares every field, including those the selected mode may not use, so both view
            // models must agree on defaults too.
            return expected.SelectedSwitchModeOption == actual.SelectedSwitchModeOption
                && expected.SelectedSwitchLogicOption == actual.SelectedSwitchLogicOption
                && expected.SelectedSwitchHardwareTypeOption == actual.SelectedSwitchHardwareTypeOption
                && expected.SwitchPoint_X == actual.SwitchPoint_X
                && expected.SwitchPoint_Y == actual.SwitchPoint_Y
                && expected.ResetPoint_X == actual.ResetPoint_X
                && expected.ResetPoint_Y == actual.ResetPoint_Y
                && expected.SwitchTime_minP == actual.SwitchTime_minP
                && expected.SwitchTime_dS == actual.SwitchTime_dS
                && expected.SwitchTime_dR == actual.SwitchTime_dR;
        }
        
        /// <summary>
        /// Debug helper to print generated switch configuration.
        /// </summary>
        public static void PrintSwitchConfiguration(
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.SwitchId switchId,
            XCRXSwitchViewModel viewModel)
        {
        }
    }
}
