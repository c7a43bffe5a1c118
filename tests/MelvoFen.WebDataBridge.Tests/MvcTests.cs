/*
 * Tests the MVC layer against hand-made HttpContextBase fakes, with no web server. The route tests
 * check that three URL forms reach the Data or Refresh action with the right bridgeId and
 * endPoint. The action tests run the controller's results into a fake response and check the JSON
 * body, stored versus forced reads, and a 403 for unknown endpoints.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MelvoFen.WebDataBridge.MVC;
using Xunit;

namespace MelvoFen.WebDataBridge.Tests
{
    public class MvcTests
    {
        /// <summary>
        /// Overrides only the members that routing reads; the other HttpRequestBase members throw
        /// NotImplementedException.
        /// </summary>
        class FakeRequest : HttpRequestBase
        {
            internal string AppPath;
            public override string AppRelativeCurrentExecutionFilePath { get { return AppPath; } }
            public override string PathInfo { get { return ""; } }
            public override string HttpMethod { get { return "GET"; } }
        }

        class FakeResponse : HttpResponseBase
        {
            internal StringBuilder Body = new StringBuilder();
            /// <summary>
            /// Starts at 200, so a test can tell a response left alone from one set to 403.
            /// </summary>
            public override int StatusCode { get; set; } = 200;
            public override string ContentType { get; set; }
            /// <summary>
            /// Collects every write, so the whole JSON body can be compared as one string.
            /// </summary>
            public override void Write(string s) { Body.Append(s); }
        }

        class FakeContext : HttpContextBase
        {
            internal FakeRequest request = new FakeRequest();
            internal FakeResponse response = new FakeResponse();
            public override HttpRequestBase Request { get { return request; } }
            public override HttpResponseBase Response { get { return response; } }
        }

        /// <summary>
        /// Covers the plain form, the Cache segment, and the Fresh segment with a trailing slash.
        /// </summary>
        [Theory]
        [InlineData("~/Data/Sales/Totals", "Data")]
        [InlineData("~/Data/Cache/Sales/Totals", "Data")]
        [InlineData("~/Data/Fresh/Sales/Totals/", "Refresh")]
        public void AreaRoutesSendEachUrlFormToTheController(string url, string action)
        {
            var routes = new RouteCollection();
            var area = new WebDataBridgeAreaRegistration();
            // Registers the area into a local RouteCollection, so the global route table is not
            // touched.
            area.RegisterArea(new AreaRegistrationContext(area.AreaName, routes));

            // The nested initializer sets AppPath on the request the FakeContext already made.
            var route = routes.GetRouteData(new FakeContext { request = { AppPath = url } });
            Assert.Equal("WebDataBridge", route.Values["controller"]);
            Assert.Equal(action, route.Values["action"]);
            Assert.Equal("Sales", route.Values["bridgeId"]);
            Assert.Equal("Totals", route.Values["endPoint"]);
        }

        /// <summary>
        /// Runs an action on a controller bound to a fake context, then runs its result so the
        /// output lands in the fake response, which is returned.
        /// </summary>
        static FakeResponse Run(Func<WebDataBridgeController, ActionResult> action)
        {
            var http = new FakeContext();
            var controller = new WebDataBridgeController();
            controller.ControllerContext = new ControllerContext(http, new RouteData(), controller);
            action(controller).ExecuteResult(controller.ControllerContext);
            return http.response;
        }

        [Fact]
        public void ActionsAnswerJsonAndUnknownEndPointsGet403()
        {
            int calls = 0;
            BridgeTests.NewBridge().AddEndPoint("Sales", "Totals", "", () => new { Count = ++calls });

            // Trace: the first Data call fetches Count 1, Refresh forces Count 2, and the next
            // Data returns the stored 2 rather than fetching 3.
            var cached = Run(c => c.Data("sales", "totals"));
            Assert.Equal(200, cached.StatusCode);
            Assert.Equal("application/json", cached.ContentType);
            Assert.Equal("{\"Count\":1}", cached.Body.ToString());
            Assert.Equal("{\"Count\":2}", Run(c => c.Refresh("Sales", "Totals")).Body.ToString());
            Assert.Equal("{\"Count\":2}", Run(c => c.Data("sales", "totals")).Body.ToString());

            // An unknown key and an unknown group both give 403.
            Assert.Equal(403, Run(c => c.Data("sales", "unknown")).StatusCode);
            Assert.Equal(403, Run(c => c.Refresh("unknown", "totals")).StatusCode);
        }
    }
}
