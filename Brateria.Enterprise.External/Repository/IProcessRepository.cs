/*
 * Data access for processes: reads by id or by group, creation that also records an imported
 * object, tag updates, commit, and deletes by id or by group. The group delete returns the removed
 * ids.
 */
using CECommon.Structures;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
    public interface IProcessRepository
    {
        Task<Process> GetByIdAsync(int id);
        Task<IEnumerable<Process>> GetAllProcesses();
        Task<IEnumerable<Process>> GetByGroupIdAsync(Guid groupId);
        Task<Process> CreateAsync(Process process, string importedObjectName, string userName);
        Task UpdateAsync(Process process);
        Task CommitAsync(int id);
        Task DeleteByIdAsync(int id);
        Task<List<int>> DeleteByGroupIdAsync(Guid groupId);
    }
}
