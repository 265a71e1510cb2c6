<%@ Page MasterPageFile="~/Site.master" %>
