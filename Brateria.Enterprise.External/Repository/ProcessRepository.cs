/*
 * Entity Framework repository for processes, working over the scoped ISqlDbContext. CreateAsync
 * writes a new process in the Running state, together with an imported-object record and a
 * completed upload step. CommitAsync later moves a process to Waiting, and UpdateAsync copies only
 * the tag fields onto the stored row. Every write ends in SaveChangesAsync on the shared context,
 * so it also saves any other pending changes made in the same scope.
 */
using CECommon;
using CECommon.Structures;
using WellaTra;
using Microsoft.EntityFrameworkCore;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using Brateria.Common.Crosscutting.Enums;
using Brateria.Common.Crosscutting.Extensions;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	[ScopedLifetime]
	internal class ProcessRepository : IProcessRepository
	{
		readonly ISqlDbContext _sqlDbContext;
		private readonly ITimestampProvider _timestampProvider;

		public ProcessRepository(ISqlDbContext sqlDbContext, ITimestampProvider timestampProvider)
		{
			_sqlDbContext = sqlDbContext;
			_timestampProvider = timestampProvider;
		}

		public async Task<IEnumerable<Process>> GetAllProcesses()
		{
			var processes = await _sqlDbContext.Processes.ToListAsync();

			return processes;
		}

		public async Task<Process> GetByIdAsync(int id)
		{
			// Loads Account and Workflow along with the process and returns a tracked entity, or
			// null when no row has this id.
			return await _sqlDbContext.Processes.Include(p => p.Account).Include(p => p.Workflow).FirstOrDefaultAsync(a => a.Id == id);
		}

		public async Task<IEnumerable<Process>> GetByGroupIdAsync(Guid groupId)
		{
			return await _sqlDbContext.Processes.Where(p => p.GroupId == groupId).ToListAsync();
		}

		public async Task<Process> CreateAsync(Process process, string importedObjectName, string userName)
		{
            var services = await _sqlDbContext.Services.FirstOrDefaultAsync(p => p.ServerGuid == Guid.Empty && p.ServiceIndex == -1);

			// The imported object takes the process start time as both its received date and its
			// modified date.
			var importedObject = new ImportedObject()
			{
				Name = importedObjectName,
				DateLastModified = process.StartProcessTime,
				DateReceived = process.StartProcessTime,
				ObjectType = ImportObjectTypes.File,
			};

			process.LastActiveUser = userName;
			process.ActivityState = ActivityStates.Running;

			_sqlDbContext.ImportedObjects.Add(importedObject);
			_sqlDbContext.Processes.Add(process);

			// The first save inserts the imported object and the process so the database assigns
			// their keys. The imported object's Id is known only after this save.
			await _sqlDbContext.SaveChangesAsync();

			// Links the process to the newly saved imported object. The second save writes this
			// link together with the new step.
			process.ImportedObjectId = importedObject.Id;

			// Records the upload as one finished step: one document in and one out, starting and
			// ending at the process start time, and carrying the process's object path and note.
			var processStep = new ProcessStep()
			{
				DocCountStart = 1,
				DocCountEnd = 1,
				ActivityName = "Upload",
				ActivityId = new Guid("22222222-2222-2222-2222-222222222222"),
				StartProcessTime = process.StartProcessTime,
				EndProcessTime = process.StartProcessTime,
				State = ActivityStates.Completed,
				User = userName,
				ObjectPath = process.ExternalProcessObjectPath,
				Note = process.ProcessNote
            };

			process.ProcessSteps.Add(processStep);

			await _sqlDbContext.SaveChangesAsync();

			return process;
		}

        public async Task UpdateAsync(Process process)
        {
            var processToUpdate = await GetByIdAsync(process.Id);

            // A process deleted since the caller read it surfaces as a concurrency error instead
            // of a silent no-op.
            if (processToUpdate == null)
            {
                throw new DBConcurrencyException(ExceptionMessages.ProcessWithIdDoesNotExistAnymore.FormatWith(process.Id));
            }

            // Only the description and the five tags are copied; any other changed field on the
            // passed process is ignored.
            processToUpdate.ProcessTagDescription = process.ProcessTagDescription;
            processToUpdate.ProcessTag1 = process.ProcessTag1;
            processToUpdate.ProcessTag2 = process.ProcessTag2;
            processToUpdate.ProcessTag3 = process.ProcessTag3;
            processToUpdate.ProcessTag4 = process.ProcessTag4;
            processToUpdate.ProcessTag5 = process.ProcessTag5;

            await _sqlDbContext.SaveChangesAsync();
        }

        public async Task DeleteByIdAsync(int id)
		{
			var process = await _sqlDbContext.Processes.FirstOrDefaultAsync(a => a.Id == id);
            // An unknown id is not an error; nothing is removed.
            if (process != null)
            {
            	_sqlDbContext.Processes.Remove(process);
            }

			await _sqlDbContext.SaveChangesAsync();
		}
        public async Task<List<int>> DeleteByGroupIdAsync(Guid groupId)
        {
			var processList = await _sqlDbContext.Processes.Where(p => p.GroupId == groupId).ToListAsync();
			// Ids are captured before removal so the caller gets the deleted ids. With no match
			// the list is empty and no save runs.
			var ids = processList.Select(p => p.Id).ToList();

			if (processList.Count > 0)  {
				_sqlDbContext.Processes.RemoveRange(processList);
				await _sqlDbContext.SaveChangesAsync();
			}

			return ids;
        }

        public async Task CommitAsync(int id)
		{
			var process = await _sqlDbContext.Processes.FirstOrDefaultAsync(p => p.Id == id);
			if (process != null)
			{
				// Commit only changes the state to Waiting; an unknown id changes nothing.
				process.ActivityState = ActivityStates.Waiting;
			}

			await _sqlDbContext.SaveChangesAsync();
		}
	}
}
