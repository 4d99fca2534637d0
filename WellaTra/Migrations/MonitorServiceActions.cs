/*
 * Adds four non-nullable bit flags to Services, one each for a pending abort, restart, start and
 * stop, and Down drops them again. Existing rows receive false through the column default, so the
 * NOT NULL constraint holds without any data step. Running Down discards whatever flag values were
 * set since Up ran.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace WellaTra.Migrations
{
    [DbContext(typeof(SqlDbContext))]
    [Migration("20260919090000_MonitorServiceActions")]
    public class MonitorServiceActions : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false is needed because SQL Server cannot add a NOT NULL column to a
            // table that already has rows unless a default supplies values for them.
            migrationBuilder.AddColumn<bool>(
                name: "IsAbortPending",
                table: "Services",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsRestartPending",
                table: "Services",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsStartPending",
                table: "Services",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsStopPending",
                table: "Services",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// The four drops do not depend on each other, since no index or constraint other than the
        /// defaults refers to these columns here.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsAbortPending",
                table: "Services");

            migrationBuilder.DropColumn(
                name: "IsRestartPending",
                table: "Services");

            migrationBuilder.DropColumn(
                name: "IsStartPending",
                table: "Services");

            migrationBuilder.DropColumn(
                name: "IsStopPending",
                table: "Services");
        }

        /// <summary>
        /// Carries only model annotations; unlike the other target model, it adds no
        /// identity-column setting.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.9")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);
        }
    }
}
