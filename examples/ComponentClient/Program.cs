/*
 * Does COM+'s part for the two hosted components, and no more: creates ComponentService, hands it
 * a pipe name, connects to that pipe as the signed client would and reads the answer byte, then asks
 * for the system data; creates the alert component and passes it the alert data.
 * Usage: ComponentClient.exe [alert data in hex]
 */
using System;
using System.IO.Pipes;
using Torritix.CommandPowerManager.Alerts;
using Torritix.CommandPowerManager.Service;

namespace Torritix.CommandPowerManager.Examples
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string pipeName = "CommandPowerManager." + Guid.NewGuid().ToString("N");
            ComponentService service = new ComponentService();
            service.Initialize(pipeName);

            int answer = -1;
            try
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    client.Connect(5000);
                    answer = client.ReadByte();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Authentication pipe: " + ex.GetType().Name + ": " + ex.Message);
            }
            Console.WriteLine("Authentication answer: " + (answer == 1 ? "signed client accepted" : answer == 0 ? "client refused" : "no answer"));

            try
            {
                var data = service.GetSystemData();
                Console.WriteLine(data == null ? "System data: none" :
                    String.Format("System data: {0}, BIOS {1}, service tag {2}", data.ModelName, data.BiosVersion, data.ServiceTag));
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine("System data: refused, the client is not authenticated");
            }

            string alertData = args.Length > 0 ? args[0] : "0001000200030004";
            new UserMessageComponent().Process(alertData);
            Console.WriteLine("Alert data handed to the alert component: " + alertData);
            return 0;
        }
    }
}
