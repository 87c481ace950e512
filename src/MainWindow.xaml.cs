using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace UDPBroadcaster
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Stores local IP Adress with the subnet mask, and calculates the broadcast address.
        public IPAddress localIP;
        public IPAddress localSubnetMask;
        public IPAddress broadcastAddress;
        public MainWindow()
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            //Grabs local host IP address.
            foreach (IPAddress ip in host.AddressList)
            {
                // Every IPv4 entry overwrites the last, so the final IPv4 address in the DNS list
                // wins.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip;
                }
            }

            //Sets the local Subnet Mask via comparison with local IP Address.
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation ip in netInterface.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // The mask is taken from whichever interface owns the chosen address; if
                        // none does, or there is no IPv4 address, localSubnetMask stays null.
                        if (ip.Address.Equals(localIP))
                        {
                            localSubnetMask = ip.IPv4Mask;
                        }
                    }
                }
            }

            //Calculates the broadcast address based on local IP address and subnet mask.
            if (localSubnetMask != null)
            {
                Byte[] maskAddress = localSubnetMask.GetAddressBytes(); //Grab local subnet.
                Byte[] subMask = new Byte[4];

                for (int i = 0; i < maskAddress.Length; i++)
                {
                    subMask[i] = (byte)~maskAddress[i];
                }

                Byte[] myadd = localIP.GetAddressBytes();
                Byte[] broad = new Byte[4];

                for (int i = 0; i < myadd.Length; i++)
                {
                    broad[i] = (byte)(subMask[i] | myadd[i]);
                }

                broadcastAddress = new IPAddress(broad);
            }
            // The addresses are worked out before the window is built; without a broadcast address
            // there is nothing to send to.
            InitializeComponent();
            button.IsEnabled = broadcastAddress != null;
        }

        /*
         * function button_Click
         * Broadcasts "UDPListener: " + Local Host IP Address over UDP to the local network's broadcast address.
         */
        private void button_Click(object sender, RoutedEventArgs e)
        {
            using (Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                //Grab local host IP Address as string and encode to ASCII to send broadcast over UDP.
                String sendpacket = "UDPListener: " + localIP.ToString();
                // The text holds only letters, digits, dots and a colon, so ASCII encodes it without
                // loss.
                Byte[] broadcast = Encoding.ASCII.GetBytes(sendpacket);

                //Takes the broadcast address and sets up an endpoint to broadcast to.
                IPEndPoint endpoint = new IPEndPoint(broadcastAddress, 11000);
                // UDP gives no delivery guarantee, so the packet is repeated 100 times, 10 ms apart.
                // This runs on the UI thread, so the window stalls for about a second.
                for(int i = 0; i < 100; i++)
                {
                    sock.SendTo(broadcast, endpoint);
                    Thread.Sleep(10);
                }
            }

            listView.Items.Add("Local Host IP Address Broadcast on Network: " + localIP.ToString());
            listView.Items.Add("Now listening for TCP connection from the UDP Listener...");
            
        }
    }
}
