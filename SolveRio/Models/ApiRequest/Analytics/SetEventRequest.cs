/*
 * Request body with name and code strings, serialized under the property names as written.
 */
namespace SolveRio.Models.ApiRequest.Analytics
{
    public class SetEventRequest
    {
        public string name { get; set; }

        public string code { get; set; }
    }
}
