/*
 * Serves process lookups on the same route prefix as the command side, sending query objects
 * through MediatR's ISender.
 */
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Contracts.V1.Process.Query;


namespace Brateria.Enterprise.External.Api.Controllers.Processes.V1.Process;

[ApiController]
[Route("api/enterprise/v1/process")]
public class ProcessQueryController : ControllerBase
{

    private readonly ISender _sender;

    public ProcessQueryController(ISender sender)
    {
        _sender = sender;
    }


    [HttpGet("GetById")]
    public async ValueTask<ActionResult<GetProcessResponseDto>> GetById([FromQuery] GetProcessByIdQuery query)
    {

        var result = await _sender.Send(query);

        // A null handler result becomes 404; otherwise the DTO is implicitly wrapped as a 200
        // response.
        if (result == null)
        {
            return NotFound();
        }

        return result;
    }
}
