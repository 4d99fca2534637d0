// ProcessRepository imports this namespace; the enums it uses stand in CECommon.
namespace Brateria.Common.Crosscutting.Enums
{
}
