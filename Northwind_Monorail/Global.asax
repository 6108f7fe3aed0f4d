<%@ Application Inherits="Northwind_Monorail.GlobalApplication" %>
