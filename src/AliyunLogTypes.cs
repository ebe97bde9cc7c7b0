// Values written into the Aliyun log strings by name, so renaming one changes the logs.
public enum EMADType { insertads, video }
public enum EMAdLocaltion { win, freecoin, freefivecoin }
public enum EMADState { close, exposure, click, reward, show, adsloading, over }
public enum EMLevelState { enter, win, retry }
public enum EMLoginState { opengame, exitgame, startgame }
public enum EMPropsType { getData, useprops, getprops }
public enum EMPropsGetLocaltion { none, levegain, freecoin, freefivecoin }
public enum EMPropsCategory { coin }
public enum EMUsePropLocaltion { garden }
