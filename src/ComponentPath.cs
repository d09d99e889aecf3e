/*
 * Holds slash-separated paths that identify EDD components by category: the system container,
 * network and PC interface components, node components, default device descriptions per protocol,
 * gateway lines, DP-PA links and multiplexer parts. The first segment gives the category (/SYSTEM,
 * /NET, /NODE or /DEVICE), and later segments narrow it down to one component. Every member is a
 * compile-time string constant. Where two members hold the same literal, they match in every
 * comparison.
 */
namespace Siemens.Automation.Pdm
{
    // Component Path - EDD Schema
    class ComponentPath
    {
        // System containers
        public const string CONTAINER = "/SYSTEM/CONTAINER/edd_container__component";

        // Network components
        public const string NETCOMP_PC = "/NET/PC/edd_pc__component";
        /// <summary>
        /// The CP path shares the /NET/PLC/ folder with the PLC path, and only the final segment
        /// differs.
        /// </summary>
        public const string NETCOMP_PLC = "/NET/PLC/edd_plc__component";
        public const string NETCOMP_CP = "/NET/PLC/edd_plc_cp__component";

        /// <summary>
        /// Interface paths sit under /NET/PC/interface/, with one subfolder per interface kind.
        /// </summary>
        public const string INTERFACE_COMPORT = "/NET/PC/interface/com_port/edd_node_pc_interface_comport__component";
        public const string INTERFACE_PROFIBUS = "/NET/PC/interface/profibus/edd_node_pc_interface_profibus__component";
        public const string INTERFACE_ETHERNET = "/NET/PC/interface/ethernet/edd_node_pc_interface_ethernet__component";
        /// <summary>
        /// Holds exactly the same string as INTERFACE_ETHERNET, so a path equal to either constant
        /// is equal to both.
        /// </summary>
        public const string INTERFACE_PROFINET = "/NET/PC/interface/ethernet/edd_node_pc_interface_ethernet__component";

        /// <summary>
        /// Network paths take the form
        /// /NET/&lt;bus&gt;/&lt;subtype&gt;/edd_net_&lt;subtype&gt;__component; for example, NET_FF
        /// is /NET/FF/ff/edd_net_ff__component.
        /// </summary>
        public const string NET_PROFINET = "/NET/PROFINET/profinet/edd_net_profinet__component";
        public const string NET_PROFIBUS_DP = "/NET/PROFIBUS_DP/profibus_dp/edd_net_profibus_dp__component";
        public const string NET_HART_MODEM = "/NET/HART/hart_modem/edd_net_hart_modem__component";
        public const string NET_HART_INTERFACE = "/NET/HART/hart_interface/edd_net_hart_interface__component";
        public const string NET_FF = "/NET/FF/ff/edd_net_ff__component";
        public const string NET_HARTSERVER = "/NET/HARTSERVER/hartserver/edd_net_hartserver__component";
        /// <summary>
        /// The multiplexer shares the hartserver folder with NET_HARTSERVER, and only its final
        /// name differs.
        /// </summary>
        public const string NET_HARTSERVER_MUX = "/NET/HARTSERVER/hartserver/edd_net_hartserver_multiplexer__component";

        // Node components
        public const string NODE_GENERIC = "/NODE/GENERIC/edd_node_generic";
        /// <summary>
        /// Final segments vary in form: edd_node_generic has no __component suffix, and the
        /// PROFIBUS DP and HART ones have no edd_node_ prefix. These paths therefore cannot all be
        /// built from the protocol name by one rule.
        /// </summary>
        public const string NODE_PROFIBUS_DP = "/NODE/PROFIBUS_DP/profibus_dp__component";
        public const string NODE_PROFINET = "/NODE/PROFINET/profinet/edd_node_profinet__component";
        public const string NODE_HART_RIO = "/NODE/HART/hart_rio/hart_rio_node__component";
        public const string NODE_HART_MODEM = "/NODE/HART/hart_modem/hart_modem__component";
        public const string NODE_HART_INTERFACE = "/NODE/HART/hart_interface/hart_interface__component";
        public const string NODE_FF = "/NODE/FF/ff/edd_node_ff__component";
        public const string NODE_HARTSERVER = "/NODE/HARTSERVER/hartserver/edd_node_hartserver__component";

        // Device components
        public const string DEVICE_DEFAULT = "/SYSTEM/COMPONENTS/DEFAULT/pdm_default_edd";
        /// <summary>
        /// DEVICE_DEFAULT sits under /SYSTEM/COMPONENTS, while the per-protocol defaults all sit
        /// under /DEVICE/&lt;protocol&gt;/.
        /// </summary>
        public const string DEVICE_DEFAULT_PROFIBUS_DP = "/DEVICE/PROFIBUS_DP/PROFILE/SIEMENS/PROFIL_I__M";
        public const string DEVICE_DEFAULT_PROFIBUS_PA = "/DEVICE/PROFIBUS_PA/PROFILE/IDENTNEUTRAL/SIEMENS/PA139706";
        public const string DEVICE_DEFAULT_PROFINET = "/DEVICE/PROFINET/PROFILE/IDENTNEUTRAL/SIEMENS/PROFILE_I&M";
        public const string DEVICE_DEFAULT_HART5 = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT";
        public const string DEVICE_DEFAULT_HART6 = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART6";
        public const string DEVICE_DEFAULT_HART7 = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART7";
        /// <summary>
        /// Holds the same literal as DEVICE_DEFAULT_HART6, so it names the HART6 path and not the
        /// HART5 path in DEVICE_DEFAULT_HART5.
        /// </summary>
        public const string DEVICE_DEFAULT_HART = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART6";
        /// <summary>
        /// The only device path here under the DATA_OBJECTS folder.
        /// </summary>
        public const string DEVICE_DATA_ASSETMON = "/DEVICE/DATA_OBJECTS/CFC/SIEMENS/ASSETMON";

        //S7DSGW
        public const string DEVICE_S7DSGW_GATEWAY = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/S7DSGWGATEWAY";
        /// <summary>
        /// The line paths sit beside the gateway path in the S7DSGWGATEWAYS folder and differ only
        /// in the trailing digit, 1 to 4.
        /// </summary>
        public const string DEVICE_S7DSGW_GATEWAY_LINE1 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES1";
        public const string DEVICE_S7DSGW_GATEWAY_LINE2 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES2";
        public const string DEVICE_S7DSGW_GATEWAY_LINE3 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES3";
        public const string DEVICE_S7DSGW_GATEWAY_LINE4 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES4";

        /// <summary>
        /// The station sits directly under NETWORK_COMPONENT/SIEMENS, outside the S7DSGWGATEWAYS
        /// folder that holds the gateway and its lines.
        /// </summary>
        public const string DEVICE_STATION = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/STATION";

        // DP-PA Links
        public const string DEVICE_LINK_YLINK = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/YLINK";
        /// <summary>
        /// All four link paths sit under /DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/, including FFLINK.
        /// </summary>
        public const string DEVICE_LINK_DPPALINK = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/DPPALINK";
        public const string DEVICE_LINK_DPPAKOPLER = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/DP__PA__KOPPLER";
        public const string DEVICE_LINK_FFLINK = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/FFLINK";

        //HARTServer Multiplexer
        public const string DEVICE_HARTSERVER_MUX_STATION = "/DEVICE/HARTSERVER/hartserver/edd_hartserver_multiplexer_station__component";
        /// <summary>
        /// Station and panel share the hartserver subfolder name with NET_HARTSERVER, but under the
        /// /DEVICE root rather than /NET.
        /// </summary>
        public const string DEVICE_HARTSERVER_MUX_PANEL = "/DEVICE/HARTSERVER/hartserver/edd_hartserver_multiplexer_panel__component";
    }
}
