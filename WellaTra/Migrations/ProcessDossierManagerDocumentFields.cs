/*
 * An Entity Framework Core migration bound to SqlDbContext that extends the Processes table with
 * five columns: a nullable GUID, a nullable text field of up to 4000 characters and three required
 * bit flags. Down drops exactly the columns Up adds, so applying and then reverting leaves the
 * table schema as before. The migration id in the attribute places it among the context's other
 * migrations.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaTra.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(SqlDbContext))]
    [Migration("20260620090000_ProcessDossierManagerDocumentFields")]
    public class ProcessDossierManagerDocumentFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in Processes receive NULL and need no default.
            migrationBuilder.AddColumn<Guid>(
                name: "DossierDocumentParentId",
                table: "Processes",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExtraProperties",
                table: "Processes",
                type: "nvarchar(4000)",
                maxLength: 4000,
                nullable: true);

            // A NOT NULL column added to a populated SQL Server table needs a default; false fills
            // every existing row here and in the next two flags.
            migrationBuilder.AddColumn<bool>(
                name: "DossierDocumentIsExcluded",
                table: "Processes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "DossierDocumentIsParent",
                table: "Processes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "SkipValidationWhenValid",
                table: "Processes",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored values, so reapplying Up after Down restores only NULLs and
            // false defaults.
            migrationBuilder.DropColumn(
                name: "DossierDocumentParentId",
                table: "Processes");

            migrationBuilder.DropColumn(
                name: "ExtraProperties",
                table: "Processes");

            migrationBuilder.DropColumn(
                name: "DossierDocumentIsExcluded",
                table: "Processes");

            migrationBuilder.DropColumn(
                name: "DossierDocumentIsParent",
                table: "Processes");

            migrationBuilder.DropColumn(
                name: "SkipValidationWhenValid",
                table: "Processes");
        }
    }
}
