namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
   /// <summary>
   /// V9OptionsDataFields used for Options Data record parsing
   /// </summary>
   internal enum V9OptionsTemplateField : ushort
   {
      /// <summary>
      /// Field type numbers used in NetFlow v9 options templates for sampler settings.
      /// </summary>
      SamplerId = 48,   // FIELD_SAMPLER_ID
      SamplerMode = 49, // FIELD_SAMPLER_MODE
      SamplerInterval = 50, // FIELD_SAMPLER_RANDOM_INTERVAL
   }
}
