/*
 * Exposes process creation, single and bulk reprocessing, bulk deletion by group and export as
 * HTTP endpoints, passing each request to MediatR's ISender and returning whatever the matching
 * handler produces. The controller keeps no state beyond the injected sender, so all processing
 * happens in the handlers.
 */
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;


namespace Brateria.Enterprise.External.Api.Controllers.Processes.V1.Process;

[ApiController]
[Route("api/enterprise/v1/process")]
public class ProcessCommandController : ControllerBase
{

    private readonly ISender _sender;

    public ProcessCommandController(ISender sender)
    {
       _sender = sender;
    }

    [HttpPost]
    [ProducesResponseType(StatusCodes.Status201Created)]
    public async Task<IActionResult> CreateProcess([FromBody] CreateProcessCommand command)
    {

        var response = await _sender.Send(command);
        // CreatedAtAction with nameof(CreateProcess) builds the Location header from this same
        // POST action, and the handler's response becomes the body of the 201 result.
        return CreatedAtAction(nameof(CreateProcess), response);
    }

    [HttpPost("reprocessing")]
    [ProducesResponseType(StatusCodes.Status201Created)]
    public async ValueTask<CreateProcessReprocessResponseDto> CreateProcessReprocess([FromBody] CreateProcessReprocessCommand command)
    {

        var response = await _sender.Send(command);
        return response;
    }

    [HttpPost("reprocessingbulk")]
    [ProducesResponseType(StatusCodes.Status201Created)]
    public async ValueTask<CreateProcessReprocessBulkResponseDto> CreateProcessReprocessBulk([FromBody] CreateProcessReprocessBulkCommand command)
    {

        var response = await _sender.Send(command);
        return response;
    }

    /// <summary>
    /// The guid route constraint means a segment that is not a GUID does not match this action at
    /// all.
    /// </summary>
    [HttpDelete("reprocessingbulk/{groupId:guid}")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async ValueTask<DeleteProcessesByGroupIdResponseDto> DeleteProcessesByGroupId([FromRoute] Guid groupId)
    {

        // The command is built here because the group id comes from the route rather than from a
        // request body.
        var response = await _sender.Send(new DeleteProcessesByGroupIdCommand { GroupId = groupId });
        return response;
    }

    [HttpPost("exporting")]
    [ProducesResponseType(StatusCodes.Status201Created)]
    public async ValueTask<CreateProcessExportResponseDto> CreateProcessExport([FromBody] CreateProcessExportCommand command)
    {

        var response = await _sender.Send(command);
        return response;
    }

}
