/*
 * Reverses the initial database schema by dropping its tables one at a time through Entity
 * Framework Core's migration builder when this migration is rolled back. The calls run in the
 * listed order, so each table is dropped only after every table written above it.
 */
using WellaTra;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace WellaTra.Migrations
{
    public partial class Initial : Migration
    {
        /// <summary>
        /// Entity Framework Core calls this when the database is migrated back past this migration;
        /// the drop operations it queues are turned into SQL by the database provider.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The order of these drops matters wherever foreign keys link the tables: most
            // relational databases refuse to drop a table while a constraint in another table
            // still points to it, so reordering these calls can make the rollback fail.
            migrationBuilder.DropTable(
                name: "ApiImportFields");

            migrationBuilder.DropTable(
                name: "ArchivedDocStructs");

            migrationBuilder.DropTable(
                name: "Attachments");

            migrationBuilder.DropTable(
                name: "ExtInfoUser");

            migrationBuilder.DropTable(
                name: "GlobalSettings");

            migrationBuilder.DropTable(
                name: "LicenseInfos");

            migrationBuilder.DropTable(
                name: "ProcessSteps");

            migrationBuilder.DropTable(
                name: "PurgeHistories");

            migrationBuilder.DropTable(
                name: "SecurityGroupRole");

            migrationBuilder.DropTable(
                name: "SecurityRoleClaims");

            migrationBuilder.DropTable(
                name: "SecurityUserRole");

            migrationBuilder.DropTable(
                name: "StatsProcessSteps");

            migrationBuilder.DropTable(
                name: "StatsRuleSteps");

            migrationBuilder.DropTable(
                name: "UserSettings");

            // ComponentBlobs and the tables after it are dropped only once every earlier table is
            // gone, so no earlier table can still hold a key pointing at them.
            migrationBuilder.DropTable(
                name: "ComponentBlobs");

            migrationBuilder.DropTable(
                name: "StatsExportDocs");

            migrationBuilder.DropTable(
                name: "ExtInfos");

            migrationBuilder.DropTable(
                name: "Processes");

            migrationBuilder.DropTable(
                name: "SecurityGroups");

            migrationBuilder.DropTable(
                name: "SecurityRoles");

            migrationBuilder.DropTable(
                name: "StatsExportBatches");

            migrationBuilder.DropTable(
                name: "SecurityUsers");

            migrationBuilder.DropTable(
                name: "StatsProcesses");

            migrationBuilder.DropTable(
                name: "Accounts");

            migrationBuilder.DropTable(
                name: "ImportedObjects");

            migrationBuilder.DropTable(
                name: "Profiles");

            migrationBuilder.DropTable(
                name: "Workflows");

            migrationBuilder.DropTable(
                name: "Services");

            // Projects is dropped last, so any new table that refers to it needs its own drop
            // placed above this call.
            migrationBuilder.DropTable(
                name: "Projects");
        }
    }
}
