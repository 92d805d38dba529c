/*
 * An interactive console menu that lets an operator reconfigure the local Ethernet interface, back
 * up or restore a drive, or reboot it, all against one stored target IP address. Main prints a
 * title stamped with the build date, picks a local interface, then enters RunCommand, which shows
 * an operation menu and a command menu and dispatches the choice to ConsoleAgent,
 * NetworkConfigurationAgent or SD3Agent. The two static fields are the state shared between menu
 * rounds: commands such as Set Target or Select Local Interface change them and later rounds read
 * them. RunCommand calls itself after each command until Exit is chosen.
 */
using renlaNix;
using jaldaRel;
using cydaTix;
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace SD3BackupRestoreTool
{
    class Program
    {
        #region Members
        /// <summary>
        /// Starts as the parsed literal; only the Set Target command replaces it, and every test,
        /// backup, restore and reboot uses the current value.
        /// </summary>
        private static IPAddress TargetAddress = IPAddress.Parse("192.168.2.101");
        /// <summary>
        /// Stays null when no Ethernet interface was found; it is still passed on to the printing
        /// and IP-setting calls.
        /// </summary>
        private static System.Net.NetworkInformation.NetworkInterface SelectedLocalInterface;
        #endregion

        #region Methods
        static void Main(string[] args)
        {
            DateTime linkerTimestamp = RetrieveLinkerTimestamp();

            // Year plus two-digit month and day from the build timestamp, so month 3 prints as
            // "03".
            ConsoleAgent.PrintCenteredRowText("SOLLERA Backup and Restore Tool (" + (linkerTimestamp.Year.ToString() + linkerTimestamp.Month.ToString("00") + linkerTimestamp.Day.ToString("00")) + ")", ConsoleColor.White, ConsoleColor.Blue);

            SelectNetworkInterface();

            RunCommand();
        }

        /// <summary>
        /// Reads the build time from the PE header of the executable rather than from the file
        /// system, so copying the file does not change it.
        /// </summary>
        private static DateTime RetrieveLinkerTimestamp()
        {
            // Called from Main, so the calling assembly is this program's own.
            string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;
            byte[] b = new byte[2048];
            System.IO.Stream s = null;

            try
            {
                s = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // Only the first 2048 bytes are read, so the PE header must begin inside that
                // range.
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            // Offset 60 of the DOS header holds the file offset of the PE header, e.g. 128.
            int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
            // The PE signature (4 bytes), machine (2) and section count (2) come first, so the
            // timestamp sits 8 bytes in; with a header at 128 it is read at 136.
            int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
            // The stored value counts seconds since the Unix epoch.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Only whole hours of the local offset are added, so the minutes of a half-hour offset
            // are dropped.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }

        private static void PrintTarget()
        {
            ConsoleAgent.Write("Current target: ", ConsoleColor.Gray);
            ConsoleAgent.WriteLine(TargetAddress.ToString(), ConsoleColor.Yellow);
        }

        private static void SelectNetworkInterface()
        {
            SelectedLocalInterface = NetworkConfigurationAgent.SelectNetworkInterface(NetworkInterfaceType.Ethernet);

            // No retry follows here; the user can pick again later through the Select Local
            // Interface command.
            if (SelectedLocalInterface == null)
            {
                ConsoleAgent.WriteLine("No local Ethernet interfaces found (make sure they aren't disabled). An Ethernet interface is necessary to interface with the servo drive.", ConsoleColor.Red);
            }
        }

        /// <summary>
        /// Passing an operation tag skips the operation menu and goes straight to that operation's
        /// commands; the only null return comes from Exit.
        /// </summary>
        private static string RunCommand(string PreselectedOperationTypeTag = null)
        {
            // Colors are set for the banner and reset right after so later output uses the console
            // defaults.
            Console.BackgroundColor = ConsoleColor.Black;
            Console.ForegroundColor = ConsoleColor.Blue;

            Console.WriteLine("");
            Console.WriteLine("  (\\=,");
            Console.WriteLine(" //  .\\");
            Console.WriteLine("(( \\_  \\");
            Console.WriteLine(" ))  `\\_)");
            Console.WriteLine("(/     \\");
            Console.WriteLine(" | _.-'|");
            Console.WriteLine("  )___(");
            Console.WriteLine(" (=====)");
            Console.WriteLine("(_______)");
            Console.WriteLine("");
            Console.ResetColor();

            // Printed on every round so the user sees the effect of the previous command.
            PrintTarget();
            NetworkConfigurationAgent.PrintLocalInterfaceInfo(SelectedLocalInterface, TargetAddress);

            #region Operation Selection
            SelectionOptionCollection operationTypeCollection = new SelectionOptionCollection("Operation");

            operationTypeCollection.Options.Add(new SelectionOption("CN", "Configure Network"));
            operationTypeCollection.Options.Add(new SelectionOption("BR", "Backup/Restore"));
            operationTypeCollection.Options.Add(new SelectionOption("DC", "Drive Command"));
            operationTypeCollection.Options.Add(new SelectionOption("X", "Exit"));

            // On the first call the tag is null and no option matches, so the user is prompted; on
            // later calls the previous operation is reused.
            operationTypeCollection.SelectedOption = operationTypeCollection.Options.Find(o => o.Tag == PreselectedOperationTypeTag);
            if (operationTypeCollection.SelectedOption == null)
            {
                operationTypeCollection.GetOptionSelection();
            }


            #endregion

            #region Command Selection
            // The menu title is taken from the chosen operation's description.
            SelectionOptionCollection commandTypeCollection = new SelectionOptionCollection(operationTypeCollection.SelectedOption.Description + " Operations");

            switch (operationTypeCollection.SelectedTag)
            {
                case "CN":
                    commandTypeCollection.Options.Add(new SelectionOption("ST", "Set Target"));
                    commandTypeCollection.Options.Add(new SelectionOption("SI", "Select Local Interface"));
                    commandTypeCollection.Options.Add(new SelectionOption("IPS", "Set Local IP Address (Static)"));
                    commandTypeCollection.Options.Add(new SelectionOption("IPD", "Set Local IP Address (DHCP)"));
                    commandTypeCollection.Options.Add(new SelectionOption("TC", "Test Connection"));
                    commandTypeCollection.Options.Add(new SelectionOption("I", "Command Information"));
                    break;
                case "BR":
                    commandTypeCollection.Options.Add(new SelectionOption("CB", "Create Backup"));
                    commandTypeCollection.Options.Add(new SelectionOption("RB", "Restore Backup"));
                    break;
                case "DC":
                    commandTypeCollection.Options.Add(new SelectionOption("R", "Reboot Drive"));
                    break;
            }
            
            // Back is appended to every command menu, whatever the operation.
            commandTypeCollection.Options.Add(new SelectionOption("B", "Back"));

            commandTypeCollection.GetOptionSelection();
            #endregion
            
            switch (operationTypeCollection.SelectedTag)
            {
                case "CN":
                    switch (commandTypeCollection.SelectedTag)
                    {
                        case "ST":
                            // The input is checked as an IP address before parsing.
                            TargetAddress = IPAddress.Parse(new SelectionOptionCollection("SOLLERA IP Address").GetOptionSelection(SelectionOptionCollection.VerificationCriteria.IPAddress));
                            break;
                        case "SI":
                            SelectNetworkInterface();
                            break;
                        case "IPS":
                            // The second argument gives the prompt its proposed value.
                            IPAddress ipAddress = IPAddress.Parse(new SelectionOptionCollection("IP Address", "192.168.2.100").GetOptionSelection(SelectionOptionCollection.VerificationCriteria.IPAddress));
                            IPAddress subnetMask = IPAddress.Parse(new SelectionOptionCollection("Subnet Mask", "255.255.0.0").GetOptionSelection(SelectionOptionCollection.VerificationCriteria.IPAddress));

                            NetworkConfigurationAgent.SetStaticIP(SelectedLocalInterface, ipAddress, subnetMask);
                            // The interface object is swapped for the refreshed one so later
                            // rounds print the new addresses.
                            SelectedLocalInterface = NetworkConfigurationAgent.RefreshNetworkInterface(SelectedLocalInterface);
                            break;
                        case "IPD":
                            NetworkConfigurationAgent.SetDHCP(SelectedLocalInterface);
                            SelectedLocalInterface = NetworkConfigurationAgent.RefreshNetworkInterface(SelectedLocalInterface);
                            break;
                        case "TC":
                            NetworkConfigurationAgent.TestConnection(TargetAddress);
                            break;
                        case "I":
                            NetworkConfigurationAgent.PrintNetworkConfigurationInformation();
                            break;
                    }
                    break;
                case "BR":
                    switch (commandTypeCollection.SelectedTag)
                    {
                        case "CB":
                            // Proposes a file on the user's desktop named from the current date
                            // and minute with the .ksa extension; the path must not exist yet.
                            string filePath = new SelectionOptionCollection("Backup file path", "C:\\Users\\" + Environment.UserName + "\\Desktop\\" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".ksa").GetOptionSelection(SelectionOptionCollection.VerificationCriteria.FileDoesNotExist, ".ksa");
                            SD3Agent.CreateFullBackup(TargetAddress, filePath);
                            break;
                        case "RB":
                            // The variable is declared in the CB case; all cases of one switch
                            // share a scope, so it is reused here.
                            filePath = new SelectionOptionCollection("Backup file path").GetOptionSelection(SelectionOptionCollection.VerificationCriteria.FileExists, ".ksa");
                            SD3Agent.RestoreBackup(TargetAddress, filePath);
                            break;
                    }
                    break;
                case "DC":
                    switch (commandTypeCollection.SelectedTag)
                    {
                        case "R":
                            SD3Agent.RebootDrive_SSH(TargetAddress);
                            break;
                    }
                    break;
                // Exit ends the recursion and so the program.
                case "X":
                    return null;
            }

            // Any command other than Back keeps the same operation selected for the next round,
            // while Back returns to the operation menu.
            switch (commandTypeCollection.SelectedTag)
            {
                case "B":
                    // Each round adds one stack frame, and the frames unwind only after Exit.
                    return RunCommand();
                default:
                    return RunCommand(operationTypeCollection.SelectedTag);
            }
        }
        #endregion
    }
}
