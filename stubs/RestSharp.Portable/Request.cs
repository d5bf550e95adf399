// Stand-in for RestSharp.Portable (requests): RestRequest, Parameter, Method, ParameterType and the
// AddParameter/AddJsonBody/AddBody/AddQueryParameter methods the app's services call.
using System;
using System.Collections.Generic;
using System.Text;

namespace RestSharp.Portable
{
    public enum Method { GET, POST, PUT, DELETE }

    public enum ParameterType { HttpHeader, RequestBody, QueryString }

    /// <summary>One header, query value or body of a request. A body's Value is the encoded byte[].</summary>
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public ParameterType Type { get; set; }
        public string ContentType { get; set; }
    }

    public interface IRestRequest
    {
        Method Method { get; set; }
        string Resource { get; set; }
        IList<Parameter> Parameters { get; }
    }

    /// <summary>
    /// A request; the Add* methods are instance methods, as callers name RestRequest fully qualified
    /// without importing the namespace.
    /// </summary>
    public class RestRequest : IRestRequest
    {
        public RestRequest(string resource) => Resource = resource;

        public Method Method { get; set; } = Method.GET;
        public string Resource { get; set; }
        public IList<Parameter> Parameters { get; } = new List<Parameter>();

        /// <summary>
        /// Adds a parameter; one already there with the same name and type (or any body, for a body)
        /// is replaced, so a request sent again after a token renewal carries only the new token.
        /// </summary>
        public RestRequest AddParameter(Parameter parameter)
        {
            for (int i = Parameters.Count - 1; i >= 0; i--)
            {
                var old = Parameters[i];
                if (old.Type == parameter.Type && (parameter.Type == ParameterType.RequestBody || string.Equals(old.Name, parameter.Name, StringComparison.OrdinalIgnoreCase)))
                    Parameters.RemoveAt(i);
            }
            Parameters.Add(parameter);
            return this;
        }

        public RestRequest AddParameter(string name, object value, ParameterType type) =>
            AddParameter(new Parameter { Name = name, Value = value, Type = type });

        public RestRequest AddQueryParameter(string name, object value) => AddParameter(name, value, ParameterType.QueryString);

        /// <summary>Serializes the object with Newtonsoft.Json into a UTF-8 application/json body.</summary>
        public RestRequest AddJsonBody(object obj) =>
            AddParameter(new Parameter
            {
                Name = "application/json",
                Value = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(obj)),
                Type = ParameterType.RequestBody,
                ContentType = "application/json"
            });

        /// <summary>Same as AddJsonBody (JSON is the only serializer here).</summary>
        public RestRequest AddBody(object obj) => AddJsonBody(obj);
    }
}
