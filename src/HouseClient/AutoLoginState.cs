/*
 * Declares five auto-login submit kinds and two ways to locate forms.
 */
using System;

namespace HouseClient
{
    public enum AutoLoginSubmitType
    {
        Submit,
        Text,
        Button,
        Image,
        Function
    }
    public enum AutoLoginFormType
    {
        NameOrId,
        Index
    }
}
