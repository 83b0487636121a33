namespace ValteMex.Netflow.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    public partial class Resources {
        
        /// <summary>
        ///   查找类似 IP Groups 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowIpGroupExternalRelationDisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowIpGroupExternalRelationDisplayNamePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Node-Based NetFlow Sources 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowNodeSources_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowNodeSources_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Node-Based NetFlow Sources 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowNodeSources_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowNodeSources_DisplayNamePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Flow Reception Enabled 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowNodeSources_FlowReceivingEnabled {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowNodeSources_FlowReceivingEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Node 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowNodeSources_Node {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowNodeSources_Node", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Interface-Based NetFlow Sources 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowSources_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowSources_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Interface-Based NetFlow Sources 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowSources_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowSources_DisplayNamePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Enabled 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowSources_Enabled {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowSources_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Flow Reception Enabled 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowSources_FlowReceivingEnabled {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowSources_FlowReceivingEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Interface 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowSources_Interface {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowSources_Interface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Node 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NetflowSources_Node {
            get {
                return ResourceManager.GetString("XMLDATA_NetflowSources_Node", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 NetFlow Deployment 的本地化字符串。
        /// </summary>
        public static string XMLDATA_Nodes_FlowsWLC {
            get {
                return ResourceManager.GetString("XMLDATA_Nodes_FlowsWLC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 NetFlow Sources 的本地化字符串。
        /// </summary>
        public static string XMLDATA_NodesMoreActions_ConfigureNetFlow {
            get {
                return ResourceManager.GetString("XMLDATA_NodesMoreActions_ConfigureNetFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This resource holds the amount of NetFlow flows per second that were considered or could be considered as attacks on given node. The counter could differ according to the attack source—it could be the node, any direct or indirect source of flows... Statistics contain the amounts in each one minute bin (sample) and the aggregations of these amounts per hour, day, and month. The sampling (minute bins) of this resource is the same as the underlying minute bins of the statistics. The ValteMex.Netflow.AttacksNetflow association ValteMex.Netflow.AttacksNetflow 的本地化字符串。
        /// </summary>
        public static string XMLDATA_PS0_01 {
            get {
                return ResourceManager.GetString("XMLDATA_PS0_01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This resource holds current configuration values of NetFlow data processing. ValteMex.Netflow.ProcessingConfigurationNetflow 的本地化字符串。
        /// </summary>
        public static string XMLDATA_PS0_02 {
            get {
                return ResourceManager.GetString("XMLDATA_PS0_02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This resource holds the number of incoming flows per second from a node including those coming from an indirect source (incoming flows). The incoming amount is the sum of received flows (received flows) and flows from child nodes (subtree flows). Statistics contain the amounts in each one minute bin (sample) and the aggregations of these amounts per hour, day, and month. The sampling (minute bins) of this resource is the same as the underlying minute bins of the statistics. ValteMex.Netflow.IncomingNetflow 的本地化字符串。
        /// </summary>
        public static string XMLDATA_PS0_03 {
            get {
                return ResourceManager.GetString("XMLDATA_PS0_03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This resource holds the number of received flows per second received from a node. Statistics contain the amounts in each one minute bin (sample) and the aggregations of these amounts per hour, day, and month. The sampling (minute bins) of this resource is the same as the underlying minute bins of the statistics. ValteMex.Netflow.ReceivedNetflow 的本地化字符串。
        /// </summary>
        public static string XMLDATA_PS0_04 {
            get {
                return ResourceManager.GetString("XMLDATA_PS0_04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This resource holds list of all NetFlow sources (the ones that send NetFlow data, that were detected or configured), along with various configuration properties of each one such as assigned nodes and interfaces. ValteMex.Netflow.SourceNetflow 的本地化字符串。
        /// </summary>
        public static string XMLDATA_PS0_05 {
            get {
                return ResourceManager.GetString("XMLDATA_PS0_05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This resource holds the number of subtree flows per second received from a node. Statistics contain the amounts in each one minute bin (sample) and the aggregations of these amounts per hour, day, and month. The sampling (minute bins) of this resource is the same as the underlying minute bins of the statistics. ValteMex.Netflow.SubtreeNetflow 的本地化字符串。
        /// </summary>
        public static string XMLDATA_PS0_06 {
            get {
                return ResourceManager.GetString("XMLDATA_PS0_06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 NetFlow Engine Statistics 的本地化字符串。
        /// </summary>
        public static string XMLDATA_RN_NetFlowEngineStatisticsPlDisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_RN_NetFlowEngineStatisticsPlDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested ASs Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByAS {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Conversations Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByConversation {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByConversation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Country Codes Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByCountryCode {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByCountryCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Domains Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByDomain {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Hostnames Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByHostname {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByHostname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Interfaces Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByInterface {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested IPs Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByIP {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested IP Groups Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByIpGroup {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntity_PluralByIpGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested AS Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByAS {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Conversation Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByConversation {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByConversation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Country Code Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByCountryCode {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByCountryCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Domain Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByDomain {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Hostname Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByHostname {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByHostname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested Interface Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByInterface {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested IP Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByIP {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Nested IP Group Flows 的本地化字符串。
        /// </summary>
        public static string XMLDATA_SwisSchema_FlowsColumnStoreEntityByIpGroup {
            get {
                return ResourceManager.GetString("XMLDATA_SwisSchema_FlowsColumnStoreEntityByIpGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 attribute 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_attribute {
            get {
                return ResourceManager.GetString("XmlNodeType_attribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 cdata 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_cdata {
            get {
                return ResourceManager.GetString("XmlNodeType_cdata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 comment 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_comment {
            get {
                return ResourceManager.GetString("XmlNodeType_comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 document 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_document {
            get {
                return ResourceManager.GetString("XmlNodeType_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 documentfragment 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_documentfragment {
            get {
                return ResourceManager.GetString("XmlNodeType_documentfragment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 documenttype 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_documenttype {
            get {
                return ResourceManager.GetString("XmlNodeType_documenttype", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 element 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_element {
            get {
                return ResourceManager.GetString("XmlNodeType_element", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 endelement 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_endelement {
            get {
                return ResourceManager.GetString("XmlNodeType_endelement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 endentity 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_endentity {
            get {
                return ResourceManager.GetString("XmlNodeType_endentity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 entity 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_entity {
            get {
                return ResourceManager.GetString("XmlNodeType_entity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 entityreference 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_entityreference {
            get {
                return ResourceManager.GetString("XmlNodeType_entityreference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 none 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_none {
            get {
                return ResourceManager.GetString("XmlNodeType_none", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 notation 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_notation {
            get {
                return ResourceManager.GetString("XmlNodeType_notation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 processinginstruction 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_processinginstruction {
            get {
                return ResourceManager.GetString("XmlNodeType_processinginstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 significantwhitespace 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_significantwhitespace {
            get {
                return ResourceManager.GetString("XmlNodeType_significantwhitespace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 text 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_text {
            get {
                return ResourceManager.GetString("XmlNodeType_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 whitespace 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_whitespace {
            get {
                return ResourceManager.GetString("XmlNodeType_whitespace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 xmldeclaration 的本地化字符串。
        /// </summary>
        public static string XmlNodeType_xmldeclaration {
            get {
                return ResourceManager.GetString("XmlNodeType_xmldeclaration", resourceCulture);
            }
        }
    }
}
