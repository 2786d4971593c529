// Stand-in for the SS scene manager's SSCallBackDelegate: called with a scene's controller when it is shown or hidden.
public delegate void SSCallBackDelegate(SSController ctrl);
