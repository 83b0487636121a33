namespace ValteMex.Orion.Core.Strings {
    internal partial class Resources {
        
        internal static string Charts_YK0_60 {
            get {
                return ResourceManager.GetString("Charts_YK0_60", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_61 {
            get {
                return ResourceManager.GetString("Charts_YK0_61", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_62 {
            get {
                return ResourceManager.GetString("Charts_YK0_62", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_63 {
            get {
                return ResourceManager.GetString("Charts_YK0_63", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_64 {
            get {
                return ResourceManager.GetString("Charts_YK0_64", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_65 {
            get {
                return ResourceManager.GetString("Charts_YK0_65", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_66 {
            get {
                return ResourceManager.GetString("Charts_YK0_66", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_67 {
            get {
                return ResourceManager.GetString("Charts_YK0_67", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_68 {
            get {
                return ResourceManager.GetString("Charts_YK0_68", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_69 {
            get {
                return ResourceManager.GetString("Charts_YK0_69", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_7 {
            get {
                return ResourceManager.GetString("Charts_YK0_7", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_70 {
            get {
                return ResourceManager.GetString("Charts_YK0_70", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_71 {
            get {
                return ResourceManager.GetString("Charts_YK0_71", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_72 {
            get {
                return ResourceManager.GetString("Charts_YK0_72", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_73 {
            get {
                return ResourceManager.GetString("Charts_YK0_73", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_74 {
            get {
                return ResourceManager.GetString("Charts_YK0_74", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_75 {
            get {
                return ResourceManager.GetString("Charts_YK0_75", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_76 {
            get {
                return ResourceManager.GetString("Charts_YK0_76", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_77 {
            get {
                return ResourceManager.GetString("Charts_YK0_77", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_78 {
            get {
                return ResourceManager.GetString("Charts_YK0_78", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_79 {
            get {
                return ResourceManager.GetString("Charts_YK0_79", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_8 {
            get {
                return ResourceManager.GetString("Charts_YK0_8", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_80 {
            get {
                return ResourceManager.GetString("Charts_YK0_80", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_81 {
            get {
                return ResourceManager.GetString("Charts_YK0_81", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_9 {
            get {
                return ResourceManager.GetString("Charts_YK0_9", resourceCulture);
            }
        }
        
        internal static string CODE_JS_VB0_1 {
            get {
                return ResourceManager.GetString("CODE_JS_VB0_1", resourceCulture);
            }
        }
        
        internal static string CODE_VB0_1 {
            get {
                return ResourceManager.GetString("CODE_VB0_1", resourceCulture);
            }
        }
        
        internal static string CODE_VB0_2 {
            get {
                return ResourceManager.GetString("CODE_VB0_2", resourceCulture);
            }
        }
        
        internal static string CODE_VB0_3 {
            get {
                return ResourceManager.GetString("CODE_VB0_3", resourceCulture);
            }
        }
        
        internal static string CODE_VB0_4 {
            get {
                return ResourceManager.GetString("CODE_VB0_4", resourceCulture);
            }
        }
        
        internal static string CODE_VB0_5 {
            get {
                return ResourceManager.GetString("CODE_VB0_5", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_ET0_01 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_ET0_01", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_1 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_1", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_10 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_10", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_11 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_11", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_12 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_12", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_13 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_13", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_14 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_14", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_15 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_15", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_16 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_16", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_17 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_17", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_18 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_18", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_19 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_19", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_2 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_2", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_20 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_20", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_21 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_21", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_3 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_3", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_4 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_4", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_5 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_5", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_6 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_6", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_7 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_7", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_8 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_8", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_MZ0_9 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_MZ0_9", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_1 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_1", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_10 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_10", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_11 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_11", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_12 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_12", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_13 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_13", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_14 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_14", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_15 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_15", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_16 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_16", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_17 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_17", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_18 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_18", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_19 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_19", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_2 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_2", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_20 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_20", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_21 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_21", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_22 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_22", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_23 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_23", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_24 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_24", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_25 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_25", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_3 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_3", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_4 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_4", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_5 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_5", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_6 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_6", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_7 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_7", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_8 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_8", resourceCulture);
            }
        }
        
        internal static string CollectorLIBCODE_PS0_9 {
            get {
                return ResourceManager.GetString("CollectorLIBCODE_PS0_9", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_AddDevice {
            get {
                return ResourceManager.GetString("CommonButtonType_AddDevice", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Back {
            get {
                return ResourceManager.GetString("CommonButtonType_Back", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Cancel {
            get {
                return ResourceManager.GetString("CommonButtonType_Cancel", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Delete {
            get {
                return ResourceManager.GetString("CommonButtonType_Delete", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_DiscoverNodes {
            get {
                return ResourceManager.GetString("CommonButtonType_DiscoverNodes", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Done {
            get {
                return ResourceManager.GetString("CommonButtonType_Done", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Edit {
            get {
                return ResourceManager.GetString("CommonButtonType_Edit", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Finish {
            get {
                return ResourceManager.GetString("CommonButtonType_Finish", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Import {
            get {
                return ResourceManager.GetString("CommonButtonType_Import", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Next {
            get {
                return ResourceManager.GetString("CommonButtonType_Next", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Ok {
            get {
                return ResourceManager.GetString("CommonButtonType_Ok", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Refresh {
            get {
                return ResourceManager.GetString("CommonButtonType_Refresh", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Save {
            get {
                return ResourceManager.GetString("CommonButtonType_Save", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Submit {
            get {
                return ResourceManager.GetString("CommonButtonType_Submit", resourceCulture);
            }
        }
        
        internal static string CommonButtonType_Test {
            get {
                return ResourceManager.GetString("CommonButtonType_Test", resourceCulture);
            }
        }
        
        internal static string COMMONLIBCODE_IB0_1 {
            get {
                return ResourceManager.GetString("COMMONLIBCODE_IB0_1", resourceCulture);
            }
        }
        
        internal static string COMMONLIBCODE_IB0_2 {
            get {
                return ResourceManager.GetString("COMMONLIBCODE_IB0_2", resourceCulture);
            }
        }
        
        internal static string COMMONLIBCODE_IB0_3 {
            get {
                return ResourceManager.GetString("COMMONLIBCODE_IB0_3", resourceCulture);
            }
        }
        
        internal static string COMMONLIBCODE_IB0_4 {
            get {
                return ResourceManager.GetString("COMMONLIBCODE_IB0_4", resourceCulture);
            }
        }
        
        internal static string ContainerMember_in_a_state {
            get {
                return ResourceManager.GetString("ContainerMember_in_a_state", resourceCulture);
            }
        }
        
        internal static string ContainerMember_SetFullName_on {
            get {
                return ResourceManager.GetString("ContainerMember_SetFullName_on", resourceCulture);
            }
        }
        
        internal static string Containers_AdminRightsException_message {
            get {
                return ResourceManager.GetString("Containers_AdminRightsException_message", resourceCulture);
            }
        }
        
        internal static string Containers_Condition_Value_invalid_date {
            get {
                return ResourceManager.GetString("Containers_Condition_Value_invalid_date", resourceCulture);
            }
        }
        
        internal static string Containers_Condition_Value_invalid_status {
            get {
                return ResourceManager.GetString("Containers_Condition_Value_invalid_status", resourceCulture);
            }
        }
        
        internal static string Containers_DAL_CreateContainer_name_empty {
            get {
                return ResourceManager.GetString("Containers_DAL_CreateContainer_name_empty", resourceCulture);
            }
        }
        
        internal static string Containers_DAL_DeleteContainer_Unknown_container {
            get {
                return ResourceManager.GetString("Containers_DAL_DeleteContainer_Unknown_container", resourceCulture);
            }
        }
        
        internal static string Containers_DAL_UpdateContainer_Unknown_container {
            get {
                return ResourceManager.GetString("Containers_DAL_UpdateContainer_Unknown_container", resourceCulture);
            }
        }
        
        internal static string Containers_DAL_ValidateContainer_Invalid_name {
            get {
                return ResourceManager.GetString("Containers_DAL_ValidateContainer_Invalid_name", resourceCulture);
            }
        }
        
        internal static string Containers_DAL_ValidateContainer_Invalid_status_calculator {
            get {
                return ResourceManager.GetString("Containers_DAL_ValidateContainer_Invalid_status_calculator", resourceCulture);
            }
        }
        
        internal static string Containers_DefinitionExpander_Invalid_definition {
            get {
                return ResourceManager.GetString("Containers_DefinitionExpander_Invalid_definition", resourceCulture);
            }
        }
        
        internal static string Containers_DynamicQueryOperator_invalid {
            get {
                return ResourceManager.GetString("Containers_DynamicQueryOperator_invalid", resourceCulture);
            }
        }
        
        internal static string Containers_Id_not_exists {
            get {
                return ResourceManager.GetString("Containers_Id_not_exists", resourceCulture);
            }
        }
        
        internal static string Containers_Item_Id_format_required {
            get {
                return ResourceManager.GetString("Containers_Item_Id_format_required", resourceCulture);
            }
        }
        
        internal static string Containers_MakeDouble_invalid_value {
            get {
                return ResourceManager.GetString("Containers_MakeDouble_invalid_value", resourceCulture);
            }
        }
        
        internal static string Containers_MakeInteger_Invalid_value {
            get {
                return ResourceManager.GetString("Containers_MakeInteger_Invalid_value", resourceCulture);
            }
        }
        
        internal static string Containers_NetObjectId_improper_Container_format {
            get {
                return ResourceManager.GetString("Containers_NetObjectId_improper_Container_format", resourceCulture);
            }
        }
        
        internal static string Containers_NetObjectId_improper_Member_format {
            get {
                return ResourceManager.GetString("Containers_NetObjectId_improper_Member_format", resourceCulture);
            }
        }
        
        internal static string Containers_NetObjectId_not_exists {
            get {
                return ResourceManager.GetString("Containers_NetObjectId_not_exists", resourceCulture);
            }
        }
        
        internal static string Containers_Property_cannot_be_empty {
            get {
                return ResourceManager.GetString("Containers_Property_cannot_be_empty", resourceCulture);
            }
        }
        
        internal static string Containers_PropertyExpression_cannot_be_empty {
            get {
                return ResourceManager.GetString("Containers_PropertyExpression_cannot_be_empty", resourceCulture);
            }
        }
        
        internal static string Containers_Sql_Op_not_supported {
            get {
                return ResourceManager.GetString("Containers_Sql_Op_not_supported", resourceCulture);
            }
        }
        
        internal static string Containers_SwisUriResolver_SwisUriEntityNotExists {
            get {
                return ResourceManager.GetString("Containers_SwisUriResolver_SwisUriEntityNotExists", resourceCulture);
            }
        }
        
        internal static string Containers_SwisUriResolver_SwisUriNumberOfSegmentsUnsupported {
            get {
                return ResourceManager.GetString("Containers_SwisUriResolver_SwisUriNumberOfSegmentsUnsupported", resourceCulture);
            }
        }
        
        internal static string Containers_SwisUriResolver_SwisUriPropertyNotExists {
            get {
                return ResourceManager.GetString("Containers_SwisUriResolver_SwisUriPropertyNotExists", resourceCulture);
            }
        }
        
        internal static string CONTAINERS_TM1_UNKNOWN_VALUE {
            get {
                return ResourceManager.GetString("CONTAINERS_TM1_UNKNOWN_VALUE", resourceCulture);
            }
        }
        
        internal static string Containers_Visit_function_invalid_args_number {
            get {
                return ResourceManager.GetString("Containers_Visit_function_invalid_args_number", resourceCulture);
            }
        }
        
        internal static string Containers_Visit_unknown_function {
            get {
                return ResourceManager.GetString("Containers_Visit_unknown_function", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerCreationException {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerCreationException", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerDeletionException {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerDeletionException", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerMemberCreation_multiple {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerMemberCreation_multiple", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerMemberCreationException_single {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerMemberCreationException_single", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerMemberDeletionException {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerMemberDeletionException", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerMemberSetException_multiple {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerMemberSetException_multiple", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerMemberUpdateException {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerMemberUpdateException", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_ContainerUpdateException {
            get {
                return ResourceManager.GetString("ContainersDAL_ContainerUpdateException", resourceCulture);
            }
        }
        
        internal static string ContainersDAL_Group_index_not_exists {
            get {
                return ResourceManager.GetString("ContainersDAL_Group_index_not_exists", resourceCulture);
            }
        }
        
        internal static string ContainersMetadataDAL_DateFormatException {
            get {
                return ResourceManager.GetString("ContainersMetadataDAL_DateFormatException", resourceCulture);
            }
        }
        
        internal static string ContainersMetadataDAL_FloatFormatException {
            get {
                return ResourceManager.GetString("ContainersMetadataDAL_FloatFormatException", resourceCulture);
            }
        }
        
        internal static string COREBLCODE_IB0_1 {
            get {
                return ResourceManager.GetString("COREBLCODE_IB0_1", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_1 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_1", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_2 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_2", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_3 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_3", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_1 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_1", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_2 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_2", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_3 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_3", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_4 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_4", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_5 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_5", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_6 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_6", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_7 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_7", resourceCulture);
            }
        }
        
        internal static string COREBUSINESSLAYERDAL_CODE_YK0_8 {
            get {
                return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_8", resourceCulture);
            }
        }
        
        internal static string CurrentHelpLanguage {
            get {
                return ResourceManager.GetString("CurrentHelpLanguage", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_1 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_1", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_10 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_10", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_100 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_100", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_101 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_101", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_102 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_102", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_103 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_103", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_104 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_104", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_105 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_105", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_106 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_106", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_107 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_107", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_108 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_108", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_109 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_109", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_11 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_11", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_110 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_110", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_111 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_111", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_112 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_112", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_113 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_113", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_114 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_114", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_115 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_115", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_116 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_116", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_117 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_117", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_118 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_118", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_119 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_119", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_12 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_12", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_120 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_120", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_121 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_121", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_122 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_122", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_123 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_123", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_124 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_124", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_125 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_125", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_126 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_126", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_127 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_127", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_128 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_128", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_129 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_129", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_13 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_13", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_130 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_130", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_131 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_131", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_132 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_132", resourceCulture);
            }
        }
        
        internal static string CWLIBCODE_TM0_133 {
            get {
                return ResourceManager.GetString("CWLIBCODE_TM0_133", resourceCulture);
            }
        }
    }
}
