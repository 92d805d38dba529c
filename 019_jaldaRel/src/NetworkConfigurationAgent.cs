/*
 * Helpers for preparing a local network interface to talk to one device at a target IPv4 address,
 * reporting on it to the console and changing it with the netsh and ping tools. An interface is
 * picked by type, then kept only as a NetworkInterface snapshot, so reports look it up again by
 * name to show its current settings. The status report checks DHCP, address and subnet mask
 * against the target, adding each failed rule to one error message. Settings are changed by
 * running netsh, and reachability is judged from ping's text output; the help text lists the
 * intended order of these steps.
 */
using renlaNix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace jaldaRel
{
    public static class NetworkConfigurationAgent
    {
        public static NetworkInterface SelectNetworkInterface(NetworkInterfaceType InterfaceTypeFilter)
        {
            SelectionOptionCollection optionCollection = new SelectionOptionCollection("Network interface");

            List<NetworkInterface> interfaceList = NetworkInterface.GetAllNetworkInterfaces().ToList();

            // Returns null when no interface has the requested type, so callers must handle a null
            // interface before using it.
            if (interfaceList.Where(NI => NI.NetworkInterfaceType == InterfaceTypeFilter).Count() == 0)
                return null;

            // Option keys are indices into the full interface list, not the filtered one, so a key
            // maps straight back to interfaceList; e.g. with [Loopback, Ethernet, Wi-Fi] and an
            // Ethernet filter, the only option key is "1".
            for (int i = 0; i < interfaceList.Count; i++)
                if (interfaceList[i].NetworkInterfaceType == InterfaceTypeFilter)
                    optionCollection.Options.Add(new SelectionOption(i.ToString(), interfaceList[i].Name));

            // The selection is parsed back into that index; int.Parse throws if the returned text
            // is not an integer.
            return interfaceList[int.Parse(optionCollection.GetOptionSelection())];
        }

        /// <summary>
        /// Finds the current interface with the same name, because a NetworkInterface is a snapshot
        /// and its properties can be out of date after a settings change; if several share the name
        /// the first is used, and null means it is gone.
        /// </summary>
        public static NetworkInterface RefreshNetworkInterface(NetworkInterface NI)
        {
            List<NetworkInterface> interfaceList = NetworkInterface.GetAllNetworkInterfaces().ToList();
            List<NetworkInterface> interfaceFilter = interfaceList.Where(I => I.Name == NI.Name).ToList();

            if (interfaceFilter.Count() == 0)
                return null;
            
            return interfaceFilter[0];
        }

        public static void PrintLocalInterfaceInfo(NetworkInterface LocalInterface, IPAddress TargetAddress)
        {
            // Each failed rule appends a newline plus its message here, so all problems are
            // printed together in red after the status line.
            string errorMessage = "";
            ConsoleAgent.Write("Local interface: ", ConsoleColor.Gray, ConsoleColor.Black);
                                
            if (LocalInterface == null)
            {
                ConsoleAgent.WriteLine("No local network interface is selected", ConsoleColor.Red, ConsoleColor.Black);
            }
            else
            {
                // Refreshed before reading settings so the report reflects changes made by
                // SetStaticIP or SetDHCP; if the interface has vanished it returns without
                // printing errorMessage.
                LocalInterface = RefreshNetworkInterface(LocalInterface);
                if (LocalInterface == null)
                {
                    ConsoleAgent.WriteLine("Selected network interface is no longer present", ConsoleColor.Red, ConsoleColor.Black);
                    return;
                }
                ConsoleAgent.Write(LocalInterface.Name + ", ", ConsoleColor.Gray, ConsoleColor.Black);

                bool dhcpEnabled = GetDHCPEnabled(LocalInterface);

                if (dhcpEnabled)
                    errorMessage += "\nDHCP must be disabled.";

                ConsoleAgent.Write("DHCP:", ConsoleColor.Gray, ConsoleColor.Black);
                ConsoleAgent.Write(dhcpEnabled ? "Enabled" : "Disabled", dhcpEnabled ? ConsoleColor.Red : ConsoleColor.Green, ConsoleColor.Black);
                                
                // Address and mask are only checked with DHCP off, so with DHCP on the sole
                // reported error is the DHCP one.
                if (!dhcpEnabled)
                {
                    ConsoleAgent.Write(", ", ConsoleColor.Gray, ConsoleColor.Black);

                    // TargetAddress is expected to be IPv4 so that octets 0 to 3 line up with the
                    // local IPv4 address.
                    byte[] targetAddressBytes = TargetAddress.GetAddressBytes();
                    IPAddress localIPAddress = GetIPAddress(LocalInterface);

                    ConsoleAgent.Write("IP:", ConsoleColor.Gray, ConsoleColor.Black);
                    if (localIPAddress != null)
                    {
                        byte[] localIPAddressBytes = GetIPAddress(LocalInterface).GetAddressBytes();

                        bool correctIP = true;
                        if (localIPAddressBytes[0] != targetAddressBytes[0] ||
                            localIPAddressBytes[1] != targetAddressBytes[1])
                        {
                            correctIP = false;
                            errorMessage += "\nLocal interface network must match target network.";
                        }
                        // With the network part already required to match, equal last two octets
                        // means the same address as the target; in the example above 5.10 and 1.20
                        // differ, so the address is shown in green. Both errors can be added for
                        // one address.
                        if (localIPAddressBytes[2] == targetAddressBytes[2] &&
                           localIPAddressBytes[3] == targetAddressBytes[3])
                        {
                            correctIP = false;
                            errorMessage += "\nLocal interface address must be different than target address.";
                        }
                        ConsoleAgent.Write(localIPAddress.ToString(), correctIP ? ConsoleColor.Green : ConsoleColor.Red, ConsoleColor.Black);
                    }
                    else
                    {
                        ConsoleAgent.Write("Failed to read", ConsoleColor.Red, ConsoleColor.Black);
                    }

                    ConsoleAgent.Write(", ", ConsoleColor.Gray, ConsoleColor.Black);
                    
                    IPAddress localSubnetMask = GetSubnetMask(LocalInterface);

                    ConsoleAgent.Write("SN:", ConsoleColor.Gray, ConsoleColor.Black);
                    if (localSubnetMask != null)
                    {
                        bool correctSN = true;
                        if (localSubnetMask.ToString() != "255.255.0.0")
                        {
                            correctSN = false;
                            errorMessage += "\nLocal interface subnet must match target subnet (255.255.0.0).";
                        }

                        ConsoleAgent.Write(localSubnetMask.ToString(), correctSN ? ConsoleColor.Green : ConsoleColor.Red, ConsoleColor.Black);                        
                    }
                    else
                    {
                        ConsoleAgent.Write("Failed to read", ConsoleColor.Red, ConsoleColor.Black);
                    }
                }
                // When every check passed errorMessage is empty and this only ends the status
                // line.
                ConsoleAgent.WriteLine(errorMessage, ConsoleColor.Red, ConsoleColor.Black);
            }
        }
        
        public static string GetName(NetworkInterface NI)
        {
            return NI.Name;
        }

        public static string GetDescription(NetworkInterface NI)
        {
            return NI.Description;
        }

        /// <summary>
        /// Returns the enum member name of the interface type, such as Ethernet.
        /// </summary>
        public static string GetInterfaceType(NetworkInterface NI)
        {
            return NI.NetworkInterfaceType.ToString();
        }

        public static IPAddress GetIPAddress(NetworkInterface NI)
        {
            // Takes the first IPv4 unicast address; IPv6 entries are skipped and null means the
            // interface has no IPv4 address.
            UnicastIPAddressInformation uniCastIPInformation = NI.GetIPProperties().UnicastAddresses.FirstOrDefault(UA => UA.Address.AddressFamily == AddressFamily.InterNetwork);
            
            return uniCastIPInformation != null ? uniCastIPInformation.Address : null;
        }

        public static IPAddress GetSubnetMask(NetworkInterface NI)
        {
            // Uses the same first IPv4 entry as GetIPAddress, so the mask returned belongs to the
            // address that method reports.
            UnicastIPAddressInformation uniCastIPInformation = NI.GetIPProperties().UnicastAddresses.FirstOrDefault(UA => UA.Address.AddressFamily == AddressFamily.InterNetwork);
            return uniCastIPInformation != null ? uniCastIPInformation.IPv4Mask : null;
        }

        /// <summary>
        /// Reads whether DHCP is enabled for the network interface
        /// </summary>
        /// <param name="NI">Network interface</param>
        /// <returns></returns>
        public static bool GetDHCPEnabled(NetworkInterface NI)
        {
            return NI.GetIPProperties().GetIPv4Properties().IsDhcpEnabled;
        }

        /// <summary>
        /// Command line operation to locally configure selected network inteface
        /// </summary>
        /// <param name="NI"></param>
        /// <param name="ipAddress"></param>
        /// <param name="subnetMask"></param>
        public static void SetStaticIP(NetworkInterface NI, IPAddress ipAddress, IPAddress subnetMask)
        {
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = "netsh";
                // The interface name is wrapped in quotes so names containing spaces reach netsh
                // as one argument.
                process.StartInfo.Arguments = "interface ip set address \"" + NI.Name + "\" static " + ipAddress.ToString() + " " + subnetMask.ToString();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();

                // Output is read to the end before WaitForExit so the child cannot stall on a full
                // output pipe; only standard output is redirected.
                string outputText = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                // Any text netsh writes is shown in red; empty output prints nothing.
                if (outputText != "")
                    ConsoleAgent.WriteLine(outputText, ConsoleColor.Red, ConsoleColor.Black);
            }
        }

        /// <summary>
        /// Command line operation to enable DHCP for the selected network interface
        /// </summary>
        /// <param name="NI"></param>
        public static void SetDHCP(NetworkInterface NI)
        {
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = "netsh";
                // Same netsh command as SetStaticIP but switching the interface to DHCP, which
                // PrintNetworkConfigurationInformation describes as restoring it after use.
                process.StartInfo.Arguments = "interface ip set address \"" + NI.Name + "\" dhcp";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();                

                string outputText = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                                
                if (outputText != "")
                    ConsoleAgent.WriteLine(outputText, ConsoleColor.Red, ConsoleColor.Black);
            }
        }

        public static void TestConnection(IPAddress TargetAddress)
        {
            // Runs ping with only the target as argument, so the tool's default count and timeout
            // apply.
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = "ping";
                process.StartInfo.Arguments = TargetAddress.ToString();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();                
                
                string outputText = "";

                System.IO.StreamReader tempReader = process.StandardOutput;
                // Each line is echoed as it arrives and also collected, so the user sees progress
                // while the full text is kept for the status check below.
                while(!tempReader.EndOfStream)
                {
                    string newLine = tempReader.ReadLine();
                    outputText += newLine + "\n";
                    ConsoleAgent.WriteLine(newLine, ConsoleColor.Gray, ConsoleColor.Black);
                }

                process.WaitForExit();

                ConsoleAgent.Write("\nConnection status: ", ConsoleColor.Gray, ConsoleColor.Black);
                // Status comes from the loss summary in ping's text; output with neither "(0%
                // loss)" nor "(100% loss)", such as partial loss or a differently worded summary,
                // is reported as a poor connection.
                if (outputText.Contains("(0% loss)"))
                {
                    ConsoleAgent.WriteLine("Connected", ConsoleColor.Green, ConsoleColor.Black);                    
                }
                else if (outputText.Contains("(100% loss)"))
                {
                    ConsoleAgent.WriteLine("Not connected", ConsoleColor.Red, ConsoleColor.Black);
                }
                else
                {
                    ConsoleAgent.WriteLine("Poor connection", ConsoleColor.DarkYellow, ConsoleColor.Black);
                }
            }
        }

        /// <summary>
        /// Prints fixed help text naming each configuration step in the order it is meant to be
        /// used: set target, select interface, set static address, restore DHCP, test.
        /// </summary>
        public static void PrintNetworkConfigurationInformation()
        {
            ConsoleAgent.WriteLine("\nSet Target:", ConsoleColor.White, ConsoleColor.Black);
            ConsoleAgent.WriteLine("Specify the IP address of the connected device.", ConsoleColor.Yellow, ConsoleColor.Black);

            ConsoleAgent.WriteLine("\nSelect Local Interface:", ConsoleColor.White, ConsoleColor.Black);
            ConsoleAgent.WriteLine("Select the interface the device is connected to.", ConsoleColor.Yellow, ConsoleColor.Black);

            ConsoleAgent.WriteLine("\nSet Local IP Address (Static):", ConsoleColor.White, ConsoleColor.Black);
            ConsoleAgent.WriteLine("Configure the selected interface for connection to the device.", ConsoleColor.Yellow, ConsoleColor.Black);

            ConsoleAgent.WriteLine("\nSet Local IP Address (DHCP):", ConsoleColor.White, ConsoleColor.Black);
            ConsoleAgent.WriteLine("Restore DHCP setting after finished with the device.", ConsoleColor.Yellow, ConsoleColor.Black);
            
            ConsoleAgent.WriteLine("\nTest Connection:", ConsoleColor.White, ConsoleColor.Black);
            ConsoleAgent.WriteLine("Test connectivity to the device.", ConsoleColor.Yellow, ConsoleColor.Black);
        }
    }
}
