// Stand-in for the SS scene manager's NoParamCallback: called when a popup has closed or the loading scene is shown.
public delegate void NoParamCallback();
