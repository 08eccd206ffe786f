/*
 * Maps the GruntIntegrationTest environment variable to an IntegrationTestState, which the generic
 * bootstrap uses to choose integration-test feature flags over Configuration.xml.
 */
using System;

namespace Dratanor.Oak.Composition
{
    public static class ApplicationBootstrap
    {
        public static IntegrationTestState GetIntegrationTestState()
        {
            string environmentVariableValue;
            try
            {
                environmentVariableValue = Environment
                    .GetEnvironmentVariable("GruntIntegrationTest")
                    ?.ToLowerInvariant();
            }
            catch
            {
                return IntegrationTestState.NotRunning;
            }

            // The value is lowered first, so "TRUE" gives RunningWithDebugger; an unset variable
            // yields null and, like any other text, gives NotRunning.
            switch (environmentVariableValue)
            {
                case "true":
                    return IntegrationTestState.RunningWithDebugger;

                case "false":
                    return IntegrationTestState.RunningWithoutDebugger;

                default:
                    return IntegrationTestState.NotRunning;
            }
        }
    }
}
