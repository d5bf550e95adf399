/*
 * Adds nothing to BaseResponse; only its shared fields are read.
 */
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.PersonalDetails
{
    public class UpdateProfileResponse: BaseResponse
    {
    }
}
