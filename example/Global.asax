<%@ Application Inherits="Example.ExampleApplication" %>
