using WellaTra;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace WellaTra.Migrations
{
    public partial class Certificates : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_SecurityRoles_ExternalSystems_ExternalSystemId",
                table: "SecurityRoles");

            migrationBuilder.DropTable(
                name: "Certificates");

            migrationBuilder.DropTable(
                name: "ExternalSystemTenants");

            migrationBuilder.DropTable(
                name: "RefreshTokens");

            migrationBuilder.DropTable(
                name: "ExternalSystems");

            migrationBuilder.DropIndex(
                name: "IX_SecurityRoles_ExternalSystemId",
                table: "SecurityRoles");

            migrationBuilder.DropColumn(
                name: "ExternalSystemId",
                table: "SecurityRoles");
        }
    }
}
