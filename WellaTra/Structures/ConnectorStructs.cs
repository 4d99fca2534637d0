namespace CEConnectorGeneral.Structures
{
    /// <summary>
    /// An exported batch of the general connector.
    /// </summary>
    public class GeneralBatchStruct : CECommon.Structures.StatsExportBatch
    {
    }

    /// <summary>
    /// An exported document of the general connector.
    /// </summary>
    public class GeneralDocStruct : CECommon.Structures.StatsExportDoc
    {
    }
}

namespace CEConnectorKC.Structures
{
    /// <summary>
    /// An exported batch of the KC connector.
    /// </summary>
    public class KcBatchStruct : CECommon.Structures.StatsExportBatch
    {
    }

    /// <summary>
    /// An exported document of the KC connector.
    /// </summary>
    public class KcDocStruct : CECommon.Structures.StatsExportDoc
    {
    }
}
