using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Enterprise.External.Exceptions;
using Brateria.Enterprise.External.Extensions;
using WellaTra;

var builder = WebApplication.CreateBuilder(args);

// "DatabaseProvider": "Sqlite" puts the same context on SQLite, where SQL Server can't be had.
bool useSqlite = builder.Configuration["DatabaseProvider"] == "Sqlite";

builder.Services.AddControllers();
builder.Services.AddHttpContextAccessor();
builder.Services.AddDataAccessEnterprise(builder.Configuration.GetConnectionString("Enterprise")!, useSqlite);
builder.Services.AddEnterpriseServices(new Uri(builder.Configuration["FilesService:BaseUrl"]!));

var app = builder.Build();

if (useSqlite)
{
    using var scope = app.Services.CreateScope();
    scope.ServiceProvider.GetRequiredService<SqlDbContext>().Database.EnsureCreated();
}

// A request that fails validation or lacks a required property answers 400 with an ErrorResponse.
app.Use(async (context, next) =>
{
    try
    {
        await next(context);
    }
    catch (CustomValidationException ex)
    {
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        await context.Response.WriteAsJsonAsync(new ErrorResponse(ex.Errors));
    }
    catch (RequiredPropertyIsNullException ex)
    {
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        await context.Response.WriteAsJsonAsync(new ErrorResponse(ex.PropertyName, ex.Message));
    }
});

app.MapControllers();
app.Run();
