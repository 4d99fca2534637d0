/*
 * Reads a single project by its numeric id.
 */
using CECommon.Structures;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	public interface IProjectRepository
	{
		Task<Projects> GetByIdAsync(int id);
	}
}
