/*
 * Adds a nullable LastActiveUser column of up to 255 characters to Processes and StatsProcesses,
 * fills it from each row's step records, then indexes it, while Down removes the indexes and then
 * the columns. The columns must exist before the raw SQL backfill runs. The backfill only updates
 * rows where the column is still NULL, so running it again leaves values that are already set
 * untouched.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Metadata;

#nullable disable

namespace WellaTra.Migrations
{
    [DbContext(typeof(SqlDbContext))]
    [Migration("20260621143000_LastActiveUser")]
    public class LastActiveUser : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so existing rows stay valid, and any row with no qualifying step simply
            // keeps NULL after the backfill.
            migrationBuilder.AddColumn<string>(
                name: "LastActiveUser",
                table: "StatsProcesses",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: true);

            // Unlike the StatsProcesses backfill, the Processes backfill also skips steps whose
            // ActivityType is -4. In both, CHARINDEX drops any user name containing Service_
            // anywhere, so a later Service_Import step is passed over for an older step by an
            // ordinary user, and LEFT keeps only the first 255 characters of a 300-character name.
            migrationBuilder.AddColumn<string>(
                name: "LastActiveUser",
                table: "Processes",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: true);

            // Backfill from existing ProcessStep / StatsProcessStep records,
            // taken from the most recent step's User (Id descending).
            migrationBuilder.Sql(@"
UPDATE p
SET LastActiveUser = LEFT(lastStep.[User], 255)
FROM Processes p
CROSS APPLY (
    SELECT TOP (1) ps.[User]
    FROM ProcessSteps ps
    WHERE ps.ProcessId = p.Id
      AND ps.ActivityType <> -4
      AND ps.[User] IS NOT NULL
      AND ps.[User] <> ''
      AND CHARINDEX('Service_', ps.[User]) = 0
    ORDER BY ps.Id DESC
) lastStep
WHERE p.LastActiveUser IS NULL;

UPDATE sp
SET LastActiveUser = LEFT(lastStep.[User], 255)
FROM StatsProcesses sp
CROSS APPLY (
    SELECT TOP (1) sps.[User]
    FROM StatsProcessSteps sps
    WHERE sps.StatsProcessId = sp.Id
      AND sps.[User] IS NOT NULL
      AND sps.[User] <> ''
      AND CHARINDEX('Service_', sps.[User]) = 0
    ORDER BY sps.Id DESC
) lastStep
WHERE sp.LastActiveUser IS NULL;
");

            // The indexes are created only after the backfill has written its values.
            migrationBuilder.CreateIndex(
                name: "IX_StatsProcesses_LastActiveUser",
                table: "StatsProcesses",
                column: "LastActiveUser");

            migrationBuilder.CreateIndex(
                name: "IX_Processes_LastActiveUser",
                table: "Processes",
                column: "LastActiveUser");
        }

        /// <summary>
        /// Indexes are dropped before their columns, since SQL Server refuses to drop a column that
        /// an index still uses; the backfilled values are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_StatsProcesses_LastActiveUser",
                table: "StatsProcesses");

            migrationBuilder.DropIndex(
                name: "IX_Processes_LastActiveUser",
                table: "Processes");

            migrationBuilder.DropColumn(
                name: "LastActiveUser",
                table: "StatsProcesses");

            migrationBuilder.DropColumn(
                name: "LastActiveUser",
                table: "Processes");
        }

        /// <summary>
        /// Holds only model-level annotations and the identity-column setting; no entity types are
        /// described here.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);
        }
    }
}
