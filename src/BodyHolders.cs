// The JSON body holders bs, bt, bu, bw, bx, bz: public fields in constructor order.
public class bs<T>
{
    public T mcht;
    public bs(T mcht) { this.mcht = mcht; }
}

public class bt<T1, T2>
{
    public T1 useruid;
    public T2 sessionid;
    public bt(T1 useruid, T2 sessionid) { this.useruid = useruid; this.sessionid = sessionid; }
}

public class bu<T>
{
    public T uid;
    public bu(T uid) { this.uid = uid; }
}

public class bw<T1, T2, T3, T4, T5, T6, T7>
{
    public T1 launcher;
    public T2 app;
    public T3 useruid;
    public T4 isdebug;
    public T5 sessionid;
    public T6 ruid;
    public T7 showSvrBase;
    public bw(T1 launcher, T2 app, T3 useruid, T4 isdebug, T5 sessionid, T6 ruid, T7 showSvrBase)
    {
        this.launcher = launcher; this.app = app; this.useruid = useruid; this.isdebug = isdebug;
        this.sessionid = sessionid; this.ruid = ruid; this.showSvrBase = showSvrBase;
    }
}

public class bx<T1, T2>
{
    public T1 action;
    public T2 data;
    public bx(T1 action, T2 data) { this.action = action; this.data = data; }
}

public class bz<T1, T2, T3>
{
    public T1 useruid;
    public T2 gatewayMac;
    public T3 platform;
    public bz(T1 useruid, T2 gatewayMac, T3 platform) { this.useruid = useruid; this.gatewayMac = gatewayMac; this.platform = platform; }
}
