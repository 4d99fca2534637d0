using WellaTra;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaTra.Migrations
{
    [DbContext(typeof(SqlDbContext))]
    [Migration("20211221115504_Initial")]
    public partial class Initial : Migration
    {
    }
}
