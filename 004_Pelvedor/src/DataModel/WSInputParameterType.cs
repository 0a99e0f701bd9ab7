namespace Pelvedor.DataModel
{
	/// <summary>
	/// What a web service input parameter carries for the service provider's authorization.
	/// </summary>
	internal enum WSInputParameterType
	{
		None,
		CommunicationToken,
		RegistrationToken,
		OAuthAuthorizationUrl,
		OAuthAccessToken,
		OAuth2AccessToken,
		OAuth2AuthorizationCode,
		OAuth2AuthorizationFilterUri,
		OAuth2ClientId,
		OAuth2ClientSecret,
		OAuth2RefreshToken
	}
}
