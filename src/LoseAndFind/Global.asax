<%@ Application Language="C#" CodeBehind="Global.asax.cs" Inherits="LoseAndFind.Global" %>
