using HouseClient;
using WebInfoExtracter = HouseClient.WebInfoExtracter;

namespace HousePostBaseManager
{
	/// <summary>
	/// Maps site keys to per-site objects. Create gives the publishing handler, and GetHouseData
	/// gives the reader that pulls an existing listing. The two maps are kept as separate switches
	/// and their key sets differ. A key valid in one can return null from the other, and adding a
	/// site to one does not add it to the other.
	/// </summary>
	public class CreateManager
	{
		/// <summary>
		/// Returns a newly built publisher for the site key, or null when the key has no publisher.
		/// Nothing is cached or shared between calls. Two calls with the same key give two separate
		/// objects, and each belongs to its caller. Callers must check for null before use, because
		/// unknown keys, null keys and the keys matched by empty cases all come back as null.
		/// </summary>
		public static HousePostBase Create(string siteName)
		{
			// Starts as null so that any path that does not assign it returns null. That covers
			// both unmatched keys and the empty cases.
			HousePostBase postData = null;
            // Matching is exact and ordinal, with no trimming or case folding. "Solvinor" or "solvinor
            // " returns null. A null siteName matches no label and does not throw, so it also
            // returns null. Keys are compared only as whole strings, so "0570", "0570fc", "0570fx"
            // and "qznew0570" are separate entries that do not shadow each other.
            switch (siteName)
            {
                // Each key may appear once in a switch, because a repeated string label does not
                // compile. A key cannot be remapped by adding a second case further down; the
                // existing case has to be edited. The class built for a key need not share its
                // spelling, so search by the key string when changing a mapping. Every class built
                // here must be assignable to HousePostBase, or the assignment will not compile.
#if ABSENT_SITES
                case "solvinor":
                    postData = new PostSolvinor();
                    break;
                case "ganjiagent":
                    postData = new PostGanji();
                    break;
                // "ganjivip" builds its own publisher, distinct from "ganjiagent". GetHouseData
                // gives a reader only to "ganjiagent", so this key gets null there.
                case "ganjivip":
                    postData = new PostGanjiVIP();
                    break;
                case "mysupa":
                    postData = new PostMysupa();
                    break;
                case "58agent":
                    postData = new PostTC58();
                    break;
                // "58vip" builds its own publisher, distinct from "58agent". Only "58agent" has a
                // reader in GetHouseData.
                case "58vip":
                    postData = new PostTC58VIP();
                    break;
                case "privilin":
                    postData = new PostPriviLin();
                    break;
                // "wirelesssfb" builds the same PostPriviLin class as "privilin", as a separate new
                // instance. In GetHouseData only "privilin" has a reader, so this key gets a
                // publisher and a null reader.
                case "wirelesssfb":
                    postData = new PostPriviLin();
                    break;
                // "soufunagent" also builds PostPriviLin, again as its own instance. It has no case
                // in GetHouseData, which returns null for it.
                case "soufunagent":
                    postData = new PostPriviLin();
                    break;
                case "focusagent":
                    postData = new PostFocus();
                    break;
                case "taofw":
                    postData = new PostTaofw();
                    break;
#endif
                case "ixravan":
                    postData = new PostIxravan();
                    break;
#if ABSENT_SITES
                case "foloda":
                    postData = new FolodaPost();
                    break;
                case "baixin":
                    postData = new BaiXingApiPost();
                    break;
#endif
                case "pelmevex":
                    postData = new PostPelmevex();
                    break;
#if ABSENT_SITES
                case "souwoo":
                    postData = new PostSouwoo();
                    break;
                case "allfangx":
                    postData = new PostAllfangx();
                    break;
                case "edeng":
                    postData = new PostEdeng();
                    break;
                case "qd8":
                    postData = new PostQd8();
                    break;
                case "laoke":
                    postData = new PostLaoke();
                    break;
#endif
                case "soufang":
                    postData = new PostSoufang();
                    break;
                // "taobao" matches a case but assigns nothing, so Create returns null for it
                // exactly as for an unknown key. "haozu", "jinpu" and "lanfw" below behave the
                // same way.
                case "taobao":
                    break;
#if ABSENT_SITES
                case "sinaleju":
                    postData = new SinaSylerioPost();
                    break;
                case "bendibao":
                    postData = new BendibaoPost();
                    break;
                case "liebiao":
                    postData = new LiebiaoPost();
                    break;
                case "dongguantaofw":
                    postData = new DongguanTaofw();
                    break;
                case "xj_fcdbz":
                    postData = new XJFcdbzPost();
                    break;
                case "xj_wlmqf":
                    postData = new XJWlmqfPost();
                    break;
                case "fundon":
                    postData = new FundonPost();
                    break;
                case "cityhouse":
                    postData = new CityHousePost();
                    break;
                case "sinalejufree":
                    postData = new SinaSylerioFreePost();
                    break;
                case "js_zjgzf":
                    postData = new JsZjgZfPost();
                    break;
                case "js_zjgaishangwang":
                    postData = new JsZjgLovePost();
                    break;
#endif
                case "sjz_inhe":
                    postData = new SjzInHePost();
                    break;
                case "sjz_zhijia":
                    postData = new SjzZhijiaPost();
                    break;
#if ABSENT_SITES
                case "anyhouse":
                    postData = new AnyHousePost();
                    break;
#endif
                case "taofang":
                    postData = new TaoFangPost();
                    break;
#if ABSENT_SITES
                case "fccs":
                    postData = new FccsPost();
                    break;
                case "0750f":
                    postData = new F0750Post();
                    break;
                case "fufangwang":
                    postData = new FuFangWang();
                    break;
                case "zshouse":
                    postData = new ZsHousePost();
                    break;
#endif
                // "haozu" matches but assigns nothing, so Create returns null for it. GetHouseData
                // still gives this key the Solvinor reader, so the two methods disagree on whether
                // the key is live.
                case "haozu":
                    break;
#if ABSENT_SITES
                case "wf777":
                    postData = new Weifang();
                    break;
                case "fzbm":
                    postData = new FuzhoubmPost();
                    break;
                case "0570":
                    postData = new Qu0573();
                    break;
                case "xiaomayi":
                    postData = new XiaomayiPost();
                    break;
                case "fzfangke":
                    postData = new FzFangkePost();
                    break;
                case "xmhouse":
                    postData = new XmHousePost();
                    break;
                case "letfind":
                    postData = new LetFindPost();
                    break;
#endif
                case "0736fc":
                    postData = new Fc0736Post();
                    break;
#if ABSENT_SITES
                case "tiboo":
                    postData = new TibooPost();
                    break;
                case "nhaidu":
                    postData = new NhaiduPost();
                    break;
                case "zp365":
                    postData = new ZupengPost();
                    break;
                case "js_zjghfw":
                    postData = new JsZjgHfw();
                    break;
                case "zhaochafa":
                    postData = new ZhaochafaPost();
                    break;
                case "365hf":
                    postData = new HF365Post();
                    break;
                case "jinti":
                    postData = new JintiPost();
                    break;
                case "chinahouse":
                    postData = new ChinaHousePost();
                    break;
                case "zh100":
                    postData = new Zh100Post();
                    break;
                case "zh51home":
                    postData = new Zh51homePost();
                    break;
                case "zbinfo":
                    postData = new ZiboInfoPost();
                    break;
                case "qz0595":
                    postData = new Qz0595Post();
                    break;
                case "zjgfc":
                    postData = new JsZjgfcPost();
                    break;
                case "wpjjr":
                    postData = new WpjjrPost();
                    break;
                case "zsnets":
                    postData = new ZsNetsPost();
                    break;
                case "ff1":
                    postData = new Ff1Post();
                    break;
#endif
                case "sun0769":
                    postData = new Sun0769Post();
                    break;
#if ABSENT_SITES
                case "qingdaonews":
                    postData = new QingdaoNewsPost();
                    break;
#endif
                // Matched but left null, so Create returns null for "jinpu". GetHouseData has no
                // case for it either, so both methods answer null.
                case "jinpu":
                    break;
#if ABSENT_SITES
                case "cnhouse":
                    postData = new CnHousePost();
                    break;
                case "cqqq":
                    postData = new CqQQPost();
                    break;
                case "19lou":
                    postData = new Lou19Post();
                    break;
#endif
                case "zzz4":
                    postData = new Zzz4Post();
                    break;
                case "loupan":
                    postData = new LoupanPost();
                    break;
#if ABSENT_SITES
                case "hzfdc":
                    postData = new HzfdcPost();
                    break;
                case "fc288":
                    postData = new Fc288Post();
                    break;
                case "xt9999":
                    postData = new Xt9999Post();
                    break;
                case "fw0579":
                    postData = new FW0579Post();
                    break;
                case "guilinlife":
                    postData = new GuiLinInfoPost();
                    break;
                case "0831home":
                    postData = new Home0831Post();
                    break;
#endif
                case "yinsha":
                    postData = new YinShaPost();
                    break;
#if ABSENT_SITES
                case "shangdu":
                    postData = new ShangduPost();
                    break;
                case "zzfcw":
                    postData = new ZzfcwPost();
                    break;
                case "qzfce":
                    postData = new QzfcePost();
                    break;
                case "yes515":
                    postData = new Yes115Post();
                    break;
                case "ndfdc":
                    postData = new DdfdcPost();
                    break;
#endif
                // Matched but left null, so Create returns null for "lanfw". GetHouseData has no
                // case for it either.
                case "lanfw":
                    break;
#if ABSENT_SITES
                case "ndfc":
                    postData = new NdfcPost();
                    break;
                case "ccgoufang":
                    postData = new CCGouFangPost();
                    break;
#endif
                case "0731fdc":
                    postData = new Fdc0731Post();
                    break;
                case "szhouse":
                    postData = new SzHousePost();
                    break;
#if ABSENT_SITES
                case "kfw001":
                    postData = new Kfw001Post();
                    break;
                case "hualongxiang":
                    postData = new HualongxiangPost();
                    break;
                case "suinf":
                    postData = new SuinFPost();
                    break;
                case "jxdcw":
                    postData = new JxdcwPost();
                    break;
                case "house365":
                    postData = new House365Post();
                    break;
                case "zzhz":
                    postData = new ZzhzPost();
                    break;
                case "fdc":
                    postData = new FdcPost();
                    break;
                case "lywww":
                    postData = new LywwwPost();
                    break;
                case "9ihome":
                    postData = new Gz9ihomePost();
                    break;
                case "xfzc":
                    postData = new XzfcPost();
                    break;
                case "ycfcw":
                    postData = new YcfcwPost();
                    break;
                case "hanzh":
                    postData = new HanzhPost();
                    break;
                case "0916fc":
                    postData = new Fc0916Post();
                    break;
                case "huaif":
                    postData = new HuaifPost();
                    break;
                case "5khouse":
                    postData = new WoKhousePost();
                    break;
                case "goufang":
                    postData = new GoufangPost();
                    break;
                case "jianmaidi":
                    postData = new JianmaidiPost();
                    break;
                case "wangjing":
                    postData = new WangjingPost();
                    break;
                case "a0598":
                    postData = new A0598Post();
                    break;
                case "0597house":
                    postData = new House0597Post();
                    break;
                case "0597ok":
                    postData = new Ly0597Ok();
                    break;
                case "qzfc":
                    postData = new QzfcPost();
                    break;
#endif
                case "gdmm":
                    postData = new GdmmPost();
                    break;
#if ABSENT_SITES
                case "zbgl":
                    postData = new ZbglPost();
                    break;
                case "0597kk":
                    postData = new Ly0597kkPost();
                    break;
                case "homescn":
                    postData = new HomesCnPost();
                    break;
                case "hezelife":
                    postData = new HezeLifePost();
                    break;
                case "gzhfy":
                    postData = new GzhfyPost();
                    break;
                case "janfc":
                    postData = new JanfcPost();
                    break;
                case "shm":
                    postData = new ShmPost();
                    break;
#endif
                case "ld0738cc":
                    postData = new Ld0738ccPost();
                    break;
#if ABSENT_SITES
                case "czfcw":
                    postData = new CzfcwPost();
                    break;
                case "0825fang":
                    postData = new Fang0825Post();
                    break;
                case "jnhouse":
                    postData = new JnhousePost();
                    break;
                case "longcity":
                    postData = new LongCityPost();
                    break;
                case "ythouse":
                    postData = new YtHousePost();
                    break;
                case "fzhfc":
                    postData = new FzhfcPost();
                    break;
                case "sf0797":
                    postData = new Sf0797Post();
                    break;
                case "ychouse":
                    postData = new YcHousePost();
                    break;
#endif
                case "czt0731":
                    postData = new Czt0731Post();
                    break;
#if ABSENT_SITES
                case "yz074601":
                    postData = new Yz074601Post();
                    break;
                case "beihaidc":
                    postData = new BeihaiDcPost();
                    break;
                case "tainfo":
                    postData = new TainfoPost();
                    break;
                case "hafdc":
                    postData = new HafdcPost();
                    break;
                case "hfunzx":
                    postData = new HfunzxPost();
                    break;
                case "huainet":
                    postData = new HuainetPost();
                    break;
                case "suiningwang":
                    postData = new SuiningwangPost();
                    break;
#endif
                case "syhfw":
                    postData = new SyhfwPost();
                    break;
                case "onhouse":
                    postData = new OnHousePost();
                    break;
#if ABSENT_SITES
                case "home0538":
                    postData = new Home0538Post();
                    break;
#endif
                case "xizi":
                    postData = new XiziPost();
                    break;
#if ABSENT_SITES
                case "hzfc":
                    postData = new HzfcPost();
                    break;
                case "wfinfo":
                    postData = new WfinfoPost();
                    break;
                case "lfang":
                    postData = new LFangPost();
                    break;
                case "fang0579":
                    postData = new Fang0579Post();
                    break;
#endif
                case "zhaofang114":
                    postData = new ZhaoFang114();
                    break;
#if ABSENT_SITES
                case "akfcw":
                    postData = new AkfcwPost();
                    break;
                case "hinews":
                    postData = new HinewsPost();
                    break;
                case "fcw0471":
                    postData = new Fcw0471Post();
                    break;
#endif
                case "ufang":
                    postData = new UfangPost();
                    break;
#if ABSENT_SITES
                case "wlmq":
                    postData = new WlmqPost();
                    break;
                case "xmfish":
                    postData = new XmFishPost();
                    break;
                case "0832h":
                    postData = new House0832Post();
                    break;
#endif
                case "hhfcw":
                    postData = new HhfcwPost();
                    break;
#if ABSENT_SITES
                case "xsrm":
                    postData = new XsrmPost();
                    break;
                case "guifun":
                    postData = new GuifunPost();
                    break;
                case "hfhouse":
                    postData = new HfhousePost();
                    break;
                case "funi365":
                    postData = new Funi365Post();
                    break;
                case "koofang":
                    postData = new KoofangPost();
                    break;
                case "zzsr":
                    postData = new ZzsrPost();
                    break;
                case "zbfdc":
                    postData = new ZbfdcPost();
                    break;
                case "05384":
                    postData = new Fc05384Post();
                    break;
                case "tmsf":
                    postData = new TmsfPost();
                    break;
                case "ztinfo":
                    postData = new ZtinfoPost();
                    break;
                case "goufw":
                    postData = new GoufwPost();
                    break;
                case "ssfcw":
                    postData = new SsfcwPost();
                    break;
                case "daikan":
                    postData = new DaiKanPost();
                    break;
                case "0771hao":
                    postData = new Hao0771Post();
                    break;
                case "jzhfz":
                    postData = new JzhfzPost();
                    break;
                case "srtong":
                    postData = new SrTongPost();
                    break;
                case "ynhouse":
                    postData = new YnhousePost();
                    break;
#endif
                case "esfxx":
                    postData = new EsfxxPost();
                    break;
#if ABSENT_SITES
                case "anjufw":
                    postData = new AnjufwPost();
                    break;
#endif
                case "yes888":
                    postData = new Yes88Post();
                    break;
#if ABSENT_SITES
                case "whinfo":
                    postData = new WhinfoPost();
                    break;
                case "yxfdc":
                    postData = new YxfdcPost();
                    break;
                case "jiading":
                    postData = new JiaDingPost();
                    break;
                case "efw":
                    postData = new EfwPost();
                    break;
                case "ms6666111":
                    postData = new Ms6666111Post();
                    break;
                case "0554cc":
                    postData = new cc0554Post();
                    break;
                case "0570fc":
                    postData = new FC0570Post();
                    break;
                case "zw0731":
                    postData = new Zw0731Post();
                    break;
                case "fangxinw":
                    postData = new FangXinWPost();
                    break;
                case "qzfclm":
                    postData = new QzfclmPost();
                    break;
                case "0570fx":
                    postData = new Fx0570Post();
                    break;
                case "beihai365":
                    postData = new Beihai365Post();
                    break;
                case "nyloushi":
                    postData = new LoushiPost();
                    break;
                case "dyfcw":
                    postData = new DyfcwPost();
                    break;
#endif
                case "0759home":
                    postData = new Home0759Post();
                    break;
#if ABSENT_SITES
                case "364000":
                    postData = new House364000Post();
                    break;
                case "91jlb":
                    postData = new Jlb91Post();
                    break;
                case "ybvv":
                    postData = new YbvvPost();
                    break;
                case "dpdc":
                    postData = new DpdcPost();
                    break;
                case "yzfdc":
                    postData = new YzfdcPost();
                    break;
                case "yzfc":
                    postData = new YzfcPost();
                    break;
                case "quzhouwang":
                    postData = new QuZhouWangPost();
                    break;
                case "0662f":
                    postData = new F0662Post();
                    break;
                case "07358":
                    postData = new Cz07358Post();
                    break;
#endif
                case "xffcol":
                    postData = new XffcolPost();
                    break;
#if ABSENT_SITES
                case "hzlp":
                    postData = new HzlpPost();
                    break;
                case "ptfish":
                    postData = new PtFishPost();
                    break;
                case "nxsq":
                    postData = new NxsqPost();
                    break;
                case "ntxx":
                    postData = new NtxxPost();
                    break;
                case "0391fc":
                    postData = new Fc0391Post();
                    break;
                case "ptfdc":
                    postData = new PtfdcPost();
                    break;
                case "cnyw":
                    postData = new CnywPost();
                    break;
                case "jiaodong":
                    postData = new JiaoDongPost();
                    break;
                case "htfce":
                    postData = new HtfcePost();
                    break;
                case "cshfc":
                    postData = new CshfcPost();
                    break;
#endif
                case "mytophome":
                    postData = new MyToPhomePost();
                    break;
#if ABSENT_SITES
                case "596fc":
                    postData = new Fc596Post();
                    break;
                case "kuaiyoujia":
                    postData = new KuaiYouJiaPost();
                    break;
                case "cs090":
                    postData = new Cs090Post();
                    break;
                case "0577home":
                    postData = new Home0577Post();
                    break;
                case "t56":
                    postData = new T56Post();
                    break;
#endif
                case "mmsfw":
                    postData = new MmsfwPost();
                    break;
#if ABSENT_SITES
                case "0668":
                    postData = new Mm0668Post();
                    break;
                case "ycjs":
                    postData = new YcjsPost();
                    break;
                case "qybc":
                    postData = new QybcPost();
                    break;
                case "csfcw":
                    postData = new CsfcwPost();
                    break;
                case "h0591":
                    postData = new H0591Post();
                    break;
                case "csgfw":
                    postData = new CsgfwPost();
                    break;
                case "hihifang":
                    postData = new HihifangPost();
                    break;
                case "fdc0594":
                    postData = new Fdc0594Post();
                    break;
                case "meinanhouse":
                    postData = new MeinanhousePost();
                    break;
                case "yulindayday":
                    postData = new YulindaydayPost();
                    break;
                case "kaifc":
                    postData = new KaifcPost();
                    break;
                case "gxfdcw":
                    postData = new GxfdcwPost();
                    break;
                case "gxnews":
                    postData = new GxNewsPost();
                    break;
                case "whhouse":
                    postData = new WhHousePost();
                    break;
                case "xjfc":
                    postData = new XjfcPost();
                    break;
                case "yichun0795":
                    postData = new Yichun0795Post();
                    break;
                case "wzfc":
                    postData = new WzfcPost();
                    break;
                case "ycesfw":
                    postData = new YcesfwPost();
                    break;
                case "xyfcw":
                    postData = new XyfcwPost();
                    break;
                case "ylfdc":
                    postData = new YlfdcPost();
                    break;
#endif
                case "kpfcw":
                    postData = new KpfcwPost();
                    break;
#if ABSENT_SITES
                case "sqdyf":
                    postData = new SqdyfPost();
                    break;
                case "feicheng":
                    postData = new FeiChengPost();
                    break;
                case "feifc":
                    postData = new FeifcPost();
                    break;
                case "21918":
                    postData = new Cs21918Post();
                    break;
                case "577888":
                    postData = new Wz577888Post();
                    break;
                case "gmfdc":
                    postData = new GmfdcPost();
                    break;
                case "linfangwang":
                    postData = new LinfangWangPost();
                    break;
                case "gyfce":
                    postData = new GyfcePost();
                    break;
#endif
                // "inhe" builds InhePost. GetHouseData has no "inhe" case; its Inhe reader is
                // keyed under "sjz_inhe" instead. Reading and publishing for this key therefore go
                // through different key strings.
                case "inhe":
                    postData = new InhePost();
                    break;
#if ABSENT_SITES
                case "bxifc":
                    postData = new BxifcPost();
                    break;
                case "lcfcw":
                    postData = new LcfcwPost();
                    break;
                case "264400":
                    postData = new Wd264400Post();
                    break;
                case "0830e":
                    postData = new Lz0830ePost();
                    break;
                case "whwd":
                    postData = new WhwdPost();
                    break;
                case "whwdgq":
                    postData = new WhwdGqPost();
                    break;
                case "qfang":
                    postData = new QfangPost();
                    break;

                case "21998":
                    postData = new Gg21998Post();
                    break;
                case "ykfc":
                    postData = new YkfcPost();
                    break;
                case "wj":
                    postData = new WjPost();
                    break;
                case "917":
                    postData = new Xm917Post();
                    break;
#endif
                case "zsce":
                    postData = new ZscePost();
                    break;
#if ABSENT_SITES
                case "lincang123":
                    postData = new Lincang123Post();
                    break;
#endif
                case "sanxia":
                    postData = new SanxiaPost();
                    break;
#if ABSENT_SITES
                case "aqlife":
                    postData = new AqLifePost();
                    break;
                case "mzhw":
                    postData = new MzhwPost();
                    break;
                case "mz001":
                    postData = new Mz001Post();
                    break;
                case "2500sz":
                    postData = new Sz2500Post();
                    break;
                case "aq163":
                    postData = new Aq163Post();
                    break;
#endif
                case "ljia":
                    postData = new LjiaPost();
                    break;
#if ABSENT_SITES
                case "8234567":
                    postData = new Jz8234567Post();
                    break;
                case "zzjjw":
                    postData = new ZzjjwPost();
                    break;
                case "cixi":
                    postData = new CixiPost();
                    break;
#endif
                case "0719house":
                    postData = new Sy0719House();
                    break;
#if ABSENT_SITES
                case "zxip":
                    postData = new ZxipPost();
                    break;
                case "fangyiju":
                    postData = new FangyijuPost();
                    break;
                case "aqlifezj":
                    postData = new AqLifeZjPost();
                    break;
                case "0878f":
                    postData = new Cx0878fPost();
                    break;
                case "wjhouse":
                    postData = new WjhousePost();
                    break;
                case "huantai":
                    postData = new HuantaiPost();
                    break;
                case "byfcw":
                    postData = new ByfcwPost();
                    break;
                case "byfdcnet":
                    postData = new ByfdcNetPost();
                    break;
                case "66wz":
                    postData = new Wz66Post();
                    break;
                case "masff":
                    postData = new MasffPost();
                    break;
                case "ylnet":
                    postData = new YlnetPost();
                    break;
                case "gzhousing":
                    postData = new GzhousingPost();
                    break;
                case "qz828":
                    postData = new qz828Post();
                    break;
                case "i0415":
                    postData = new i0415Post();
                    break;
                case "lyshangdu":
                    postData = new LyShangduPost();
                    break;
                case "byfdcw":
                    postData = new ByfdcwPost();
                    break;
                case "ilou":
                    postData = new ILouPost();
                    break;
                case "whrc":
                    postData = new WhrcPost();
                    break;
                case "rongcheng":
                    postData = new RongchengPost();
                    break;
                case "zblz":
                    postData = new ZblzPost();
                    break;
                case "aqmydc":
                    postData = new AqmydcPost();
                    break;
#endif
                case "jiwu":
                    postData = new JiwuPost();
                    break;
#if ABSENT_SITES
                case "0797dx":
                    postData = new Dx0797Post();
                    break;
                case "ssfcwnet":
                    postData = new SsfcwNetPost();
                    break;
                case "sohouse":
                    postData = new SoHousePost();
                    break;
                case "gaogulou":
                    postData = new GaogulouPost();
                    break;
                case "wysfcw":
                    postData = new WysfcwPost();
                    break;
                case "zg163":
                    postData = new Zg163Post();
                    break;
                case "new9ihome":
                    postData = new New9ihomePost();
                    break;
                case "tlxxw":
                    postData = new TlxxwPost();
                    break;
                case "123fc":
                    postData = new Fc123Post();
                    break;
                case "afcxx":
                    postData = new AfcxxPost();
                    break;
                case "0834life":
                    postData = new Life0834Post();
                    break;
                case "0701fc":
                    postData = new Fc0701Post();
                    break;
                case "yt99":
                    postData = new Yt99Post();
                    break;
                case "bxfcw":
                    postData = new BxfcwPost();
                    break;
                case "feichengtv":
                    postData = new FeiChengTvPost();
                    break;
                case "wendeng":
                    postData = new WendengPost();
                    break;
                case "ylyl":
                    postData = new YlylPost();
                    break;
                case "qdjimo":
                    postData = new QdjimoPost();
                    break;
#endif
                case "98":
                    postData = new Sjz98Post();
                    break;
#if ABSENT_SITES
                case "byfdcwcn":
                    postData = new ByfdcwCnPost();
                    break;
                case "xiashanet":
                    postData = new XiashanetPost();
                    break;
                case "yljjfc":
                    postData = new YljjfcPost();
                    break;
#endif
                case "wofang":
                    postData = new WoFangPost();
                    break;
#if ABSENT_SITES
                case "bbstc":
                    postData = new BbstcPost();
                    break;
                case "sztc":
                    postData = new SzTcPost();
                    break;
                case "zgsof":
                    postData = new ZgsofPost();
                    break;
                case "tfang":
                    postData = new TfangPost();
                    break;
#endif
                case "qionghai":
                    postData = new QionghaiPost();
                    break;
#if ABSENT_SITES
                case "my0832":
                    postData = new My0832Post();
                    break;
                case "jiaonan":
                    postData = new JiaonanPost();
                    break;
                case "aqfdc":
                    postData = new AqfdcPost();
                    break;
                case "zhagen":
                    postData = new ZhagenPost();
                    break;
#endif
                case "bxxx":
                    postData = new BxxxPost();
                    break;
                case "gqsj":
                    postData = new GqsjPost();
                    break;
#if ABSENT_SITES
                case "bm0392":
                    postData = new Bm0392Post();
                    break;
                case "hebi":
                    postData = new HebiPost();
                    break;
                case "qufu123":
                    postData = new Qufu123Post();
                    break;
                case "qznew0570":
                    postData = new QzNew0570();
                    break;
#endif
                case "0565fc":
                    postData = new Fc0565Post();
                    break;
                case "0579tf":
                    postData = new Tf0579Post();
                    break;
                case "37698":
                    postData = new XX37698Post();
                    break;
#if ABSENT_SITES
                case "czfdc":
                    postData = new CzfdcPost();
                    break;
                case "0597321":
                    postData = new Ly0597321Post();
                    break;
                case "my0813":
                    postData = new My0813Post();
                    break;
                case "5j99":
                    postData = new Cs5j99Post();
                    break;
                case "360fdc":
                    postData = new Fdc360Post();
                    break;
                case "house163":
                    postData = new House163Post();
                    break;
                case "zjgfdc":
                    postData = new ZjgfdcPost();
                    break;
                case "jiaonannet":
                    postData = new JiaonanNetPost();
                    break;
                case "czftw":
                    postData = new CzftwPost();
                    break;
                case "iweihai":
                    postData = new IWeihaiPost();
                    break;
                case "zbanju":
                    postData = new ZbanjuPost();
                    break;
                case "pdxxg":
                    postData = new PdxxgPost();
                    break;
                case "fjyjfc":
                    postData = new FjyjfcPost();
                    break;
                case "dehuaca":
                    postData = new DehuacaPost();
                    break;
                case "jy163":
                    postData = new Jy163Post();
                    break;
                case "076299":
                    postData = new Hy076299Post();
                    break;
                case "np163":
                    postData = new Np163Post();
                    break;
#endif
                case "fangwy":
                    postData = new FangwyPost();
                    break;
#if ABSENT_SITES
                case "yxfcw":
                    postData = new YxfcwPost();
                    break;
                // "house365other" builds the same House365Post class as "house365". Only
                // "house365" maps to a reader in GetHouseData, so this key gets null there.
                case "house365other":
                    postData = new House365Post();
                    break;
                case "house0769":
                    postData = new House0769Post();
                    break;
                case "sxfsw":
                    postData = new SxfcwPost();
                    break;
                case "szxx":
                    postData = new SzxxPost();
                    break;
                case "xizhou":
                    postData = new XizhouPost();
                    break;
                case "anbangzhujia":
                    postData = new AnbangzhujiaPost();
                    break;
                case "96225":
                    postData = new Hz96225Post();
                    break;
                case "yt666":
                    postData = new Yt666Post();
                    break;
                case "zjgjscn":
                    postData = new ZjgjscnPost();
                    break;
                case "513456":
                    postData = new Jy513456Post();
                    break;
                case "577house":
                    postData = new Wz577House();
                    break;
                case "czbfw":
                    postData = new CzbfwPost();
                    break;
                case "zhuhai":
                    postData = new ZhuhaiPost();
                    break;
                case "jaifang":
                    postData = new JaiFngPost();
                    break;
                case "kfhome":
                    postData = new KfhomePost();
                    break;
                case "ntfdc":
                    postData = new NtfdcPost();
                    break;
#endif
                case "cszhdc":
                    postData = new CszhdcPost();
                    break;
#if ABSENT_SITES
                case "efangtv":
                    postData = new EfangtvPost();
                    break;
                case "househy":
                    postData = new HousehyPost();
                    break;
                case "centaline":
                    postData = new CentanetPost();
                    break;
                case "yqfcwnet":
                    postData = new YqfcwnetPost();
                    break;
                case "yqfcwcn":
                    postData = new YqfcwcnPost();
                    break;
                case "ncfw":
                    postData = new NcfwPost();
                    break;
                case "yxfcwnet":
                    postData = new YxfcwNetPost();
                    break;
                case "gxflw":
                    postData = new GxflwPost();
                    break;
                case "shunhe":
                    postData = new ShunhePost();
                    break;
                case "jianfccom":
                    postData = new JianfccomPost();
                    break;
                case "lzfcw":
                    postData = new LzfcwPost();
                    break;
                case "lzbd":
                    postData = new LzbdPost();
                    break;
                case "linzi123":
                    postData = new Linzi123Post();
                    break;
                case "x3fang":
                    postData = new X3fangPost();
                    break;
                case "zhaofangw":
                    postData = new ZhaofangwPost();
                    break;
                case "07430743":
                    postData = new XiangxiPost();
                    break;
                case "defcw":
                    postData = new DefcwPost();
                    break;
#endif
#if !ABSENT_SITES
                // The back offices that import (004) and the advance refresh (001) log in to: their
                // posters are absent, so a stand-in logs in by LoginConfig.xml (stubs/BackOfficePost.cs).
                case "solvinor": case "privilin": case "sinaleju": case "58vip": case "58agent":
                case "ganjivip": case "ganjiagent": case "focusagent": case "qfang":
                    postData = new Stubs.BackOfficePost(siteName);
                    break;
#endif
            }
			// This is the only exit. There is no default label, so an unmatched key arrives here
			// with postData still null.
			return postData;
        }

        /// <summary>
        /// Returns a newly built reader for the site key, or null when the site has no reader.
        /// Readers exist for far fewer keys than publishers. For example, "byfcw" has one while
        /// "byfdcnet", "byfdcw" and "byfdcwcn" do not. Likewise "feicheng", "shangdu" and "9ihome"
        /// have readers, while "feichengtv", "lyshangdu" and "new9ihome" get null. As with Create,
        /// each call returns a fresh object and no state is kept between calls.
        /// </summary>
        public static HouseData GetHouseData(string siteName)
        {
            // Null is the answer for "no reader". Both the default branch and the final return
            // hand back this variable unchanged when no case assigned it.
            HouseData houseData = null;
            // Uses the same exact, case-sensitive match as Create, with no trimming. A null or
            // unrecognised key goes to the default branch.
            switch (siteName)
            {
                // Stacked labels share one body, so "solvinor" and "haozu" each get a new Solvinor
                // reader. C# allows fall-through only between empty labels. Putting any statement
                // under "solvinor" before "haozu" without a break will not compile.
#if ABSENT_SITES
                case "solvinor":
                // "haozu" has no publisher, since Create matches it but leaves the result null.
                // Here it falls through to the same reader as "solvinor". So a key can have a reader
                // without a publisher, and callers must test each result for null on its own
                // rather than infer one from the other.
                case "haozu":
                    houseData = new WebInfoExtracter.Website.SolvinorSpiderForBrowser();
                    break;
                case "58agent":
                    houseData = new WebInfoExtracter.Website.TC58SpiderForBrowser();
                    break;
                case "ganjiagent":
                    houseData = new WebInfoExtracter.Website.GanjiSpiderForBrowser();
                    break;
#endif
                case "privilin":
                    houseData = new WebInfoExtracter.Website.PriviLinSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "baixin":
                    houseData = new WebInfoExtracter.Website.BaixingSpiderForBrowser();
                    break;
#endif
                case "soufang":
                    houseData = new WebInfoExtracter.Website.SoufangSpiderForBrowser();
                    break;
                case "focusagent":
                    houseData = new WebInfoExtracter.Website.FocusSpiderForBrowser();
                    break;
                case "xmhouse":
                    houseData = new WebInfoExtracter.Website.XmHouseSpiderForBrowser();
                    break;
                case "sjz_inhe":
                    houseData = new WebInfoExtracter.Website.InheSpiderForBrowser();
                    break;
                case "zbinfo":
                    houseData = new WebInfoExtracter.Website.ZbinfoSpiderForBrowser();
                    break;
                case "xiaomayi":
                    houseData = new WebInfoExtracter.Website.XiaomayiSpiderForBrowser();
                    break;
                case "shangdu":
                    houseData = new WebInfoExtracter.Website.ShangduSpiderForBrowser();
                    break;
                case "zzfcw":
                    houseData = new WebInfoExtracter.Website.ZzfcwSpiderForBrowser();
                    break;
                case "ndfc":
                    houseData = new WebInfoExtracter.Website.NdfcSpiderForBrowser();
                    break;
                case "hualongxiang":
                    houseData = new WebInfoExtracter.Website.HualongxiangSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "9ihome":
                    houseData = new WebInfoExtracter.Website.F9ihomeSpiderForBrowser();
                    break;
#endif
                case "house365":
                    houseData = new WebInfoExtracter.Website.House365SpiderForBrowser();
                    break;
                case "365hf":
                    houseData = new WebInfoExtracter.Website.NMG365hfSpiderForBrowser();
                    break;
                case "czfcw":
                    houseData = new WebInfoExtracter.Website.CzfcwSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "js_zjghfw":
                    houseData = new WebInfoExtracter.Website.ZjghfwSpiderForBrowser();
                    break;
#endif
                case "fzhfc":
                    houseData = new WebInfoExtracter.Website.FzhfcSpiderForBrowser();
                    break;
                case "cqqq":
                    houseData = new WebInfoExtracter.Website.CqqqSpiderForBrowser();
                    break;
                case "zshouse":
                    houseData = new WebInfoExtracter.Website.ZshouseSpiderForBrowser();
                    break;
                case "tiboo":
                    houseData = new WebInfoExtracter.Website.TibooSpiderForBrowser();
                    break;
                case "xj_fcdbz":
                    houseData = new WebInfoExtracter.Website.FcdbzSpiderForBrowser();
                    break;
                case "xj_wlmqf":
                    houseData = new WebInfoExtracter.Website.WlmqfSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "0570":
                    houseData = new WebInfoExtracter.Website.Qz0570SpiderForBrowser();
                    break;
#endif
                case "fw0579":
                    houseData = new WebInfoExtracter.Website.Fw0579SpiderForBrowser();
                    break;
                case "qz0595":
                    houseData = new WebInfoExtracter.Website.Fkt0595qzSpiderForBrowser();
                    break;
                case "lywww":
                    houseData = new WebInfoExtracter.Website.LywwwSpiderForBrowser();
                    break;
                case "xizi":
                    houseData = new WebInfoExtracter.Website.XiziSpiderForBrowser();
                    break;
                case "htfce":
                    houseData = new WebInfoExtracter.Website.HtfceSpiderForBrowser();
                    break;
                case "js_zjgzf":
                    houseData = new WebInfoExtracter.Website.ZjgzfSpiderForBrowser();
                    break;
                case "ndfdc":
                    houseData = new WebInfoExtracter.Website.NdfdcSpiderForBrowser();
                    break;
                case "0731fdc":
                    houseData = new WebInfoExtracter.Website.F0731fdcSpiderForBrowser();
                    break;
                case "kfw001":
                    houseData = new WebInfoExtracter.Website.Kfw001SpiderForBrowser();
                    break;
                case "suinf":
                    houseData = new WebInfoExtracter.Website.SuinfSpiderForBrowser();
                    break;
                case "sf0797":
                    houseData = new WebInfoExtracter.Website.Sf0797SpiderForBrowser();
                    break;
                case "fufangwang":
                    houseData = new WebInfoExtracter.Website.FfwSpiderForBrowser();
                    break;
                case "fdc":
                    houseData = new WebInfoExtracter.Website.FdcSpiderForBrowser();
                    break;
                case "wfinfo":
                    houseData = new WebInfoExtracter.Website.WfinfoSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "qzfce":
                    houseData = new WebInfoExtracter.Website.QzfceSpiderForBrowser();
                    break;
#endif
                case "fccs":
                    houseData = new WebInfoExtracter.Website.FccsSpiderForBrowser();
                    break;
                case "sinaleju":
                    houseData = new WebInfoExtracter.Website.SinalejuSpiderForBrowser();
                    break;
                case "nhaidu":
                    houseData = new WebInfoExtracter.Website.NhaiduSpiderForBrowser();
                    break;
                case "guilinlife":
                    houseData = new WebInfoExtracter.Website.GuilinlifeSpiderForBrowser();
                    break;
                case "zp365":
                    houseData = new WebInfoExtracter.Website.Zp365SpiderForBrowser();
                    break;
                case "qingdaonews":
                    houseData = new WebInfoExtracter.Website.QingdaonewsSpiderForBrowser();
                    break;
                case "wf777":
                    houseData = new WebInfoExtracter.Website.Wf777SpiderForBrowser();
                    break;
                // From here on, "gxsky", "052360", "0356f", "kf" and "ybzfw" each get a reader,
                // but Create has no case for any of them and returns null. "lianjia" and
                // "0756fang" further down are in the same position. Code that asks for a publisher
                // after reading a listing from one of these sites gets null and must handle it.
                case "gxsky":
                    houseData = new WebInfoExtracter.Website.GxskySpiderForBrowser();
                    break;
                case "052360":
                    houseData = new WebInfoExtracter.Website.F052360SpiderForBrowser();
                    break;
                case "fdc0594":
                    houseData = new WebInfoExtracter.Website.Fdc0594SpiderForBrowser();
                    break;
                case "hzfdc":
                    houseData = new WebInfoExtracter.Website.HzfdcSpiderForBrowser();
                    break;
                case "jnhouse":
                    houseData = new WebInfoExtracter.Website.JnhouseSpiderForBrowser();
                    break;
                case "ntxx":
                    houseData = new WebInfoExtracter.Website.NtxxSpiderForBrowser();
                    break;
                case "cnyw":
                    houseData = new WebInfoExtracter.Website.CnywSpiderForBrowser();
                    break;
                case "hzfc":
                    houseData = new WebInfoExtracter.Website.HzfcSpiderForBrowser();
                    break;
                case "596fc":
                    houseData = new WebInfoExtracter.Website.P596fcSpiderForBrowser();
                    break;
                case "fzbm":
                    houseData = new WebInfoExtracter.Website.FzbmSpiderForBrowser();
                    break;
                case "taofang":
                    houseData = new WebInfoExtracter.Website.TaofangSpiderForBrowser();
                    break;
                case "0391fc":
                    houseData = new WebInfoExtracter.Website.P0391fcSpiderForBrowser();
                    break;
                case "0356f":
                    houseData = new WebInfoExtracter.Website.H0356fSpiderForBrowser();
                    break;
                case "ybvv":
                    houseData = new WebInfoExtracter.Website.YbvvSpiderForBrowser();
                    break;
                case "kf":
                    houseData = new WebInfoExtracter.Website.KfSpiderForBrowser();
                    break;
                case "ybzfw":
                    houseData = new WebInfoExtracter.Website.YbzfwSpiderForBrowser();
                    break;
                case "feicheng":
                    houseData = new WebInfoExtracter.Website.FeichengSpiderForBrowser();
                    break;
                case "kpfcw":
                    houseData = new WebInfoExtracter.Website.KpfcwSpiderForBrowser();
                    break;
                case "ylfdc":
                    houseData = new WebInfoExtracter.Website.YlfdcSpiderForBrowser();
                    break;
                case "ycesfw":
                    houseData = new WebInfoExtracter.Website.YcesfwSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "xyfcw":
                    houseData = new WebInfoExtracter.Website.XyfcwSpiderForBrowser();
                    break;
#endif
                case "yichun0795":
                    houseData = new WebInfoExtracter.Website.Yichun0795wSpiderForBrowser();
                    break;
                case "wzfc":
                    houseData = new WebInfoExtracter.Website.WzfcSpiderForBrowser();
                    break;
                case "xjfc":
                    houseData = new WebInfoExtracter.Website.XjfcSpiderForBrowser();
                    break;
                case "whhouse":
                    houseData = new WebInfoExtracter.Website.WhhouseSpiderForBrowser();
                    break;
                case "gxfdcw":
                    houseData = new WebInfoExtracter.Website.GxfdcwSpiderForBrowser();
                    break;
                case "kaifc":
                    houseData = new WebInfoExtracter.Website.KaifcSpiderForBrowser();
                    break;
                case "hihifang":
                    houseData = new WebInfoExtracter.Website.HihifangSpiderForBrowser();
                    break;
                case "csgfw":
                    houseData = new WebInfoExtracter.Website.CsgfwSpiderForBrowser();
                    break;
                case "sqdyf":
                    houseData = new WebInfoExtracter.Website.SqdyfSpiderForBrowser();
                    break;
                case "h0591":
                    houseData = new WebInfoExtracter.Website.H0591SpiderForBrowser();
                    break;
                case "jzhfz":
                    houseData = new WebInfoExtracter.Website.JzhfzSpiderForBrowser();
                    break;
                case "gyfce":
                    houseData = new WebInfoExtracter.Website.GyfceSpiderForBrowser();
                    break;
                case "feifc":
                    houseData = new WebInfoExtracter.Website.FeifcSpiderForBrowser();
                    break;
                case "21918":
                    houseData = new WebInfoExtracter.Website.P21918SpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "577888":
                    houseData = new WebInfoExtracter.Website.P577888SpiderForBrowser();
                    break;
#endif
                case "gmfdc":
                    houseData = new WebInfoExtracter.Website.GmfdcSpiderForBrowser();
                    break;
                case "linfangwang":
                    houseData = new WebInfoExtracter.Website.LinfangwangSpiderForBrowser();
                    break;
                case "srtong":
                    houseData = new WebInfoExtracter.Website.SrtongSpiderForBrowser();
                    break;
                case "sinalejufree":
                    houseData = new WebInfoExtracter.Website.SinalejufreeSpiderForBrowser();
                    break;
                case "yes888":
                    houseData = new WebInfoExtracter.Website.Yes888SpiderForBrowser();
                    break;
                case "whinfo":
                    houseData = new WebInfoExtracter.Website.WhinfoSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "yxfdc":
                    houseData = new WebInfoExtracter.Website.YxfdcSpiderForBrowser();
                    break;
                case "jiading":
                    houseData = new WebInfoExtracter.Website.JiadingSpiderForBrowser();
                    break;
#endif
                case "wj":
                    houseData = new WebInfoExtracter.Website.WjSpiderForBrowser();
                    break;
                case "ms6666111":
                    houseData = new WebInfoExtracter.Website.Ms6666111SpiderForBrowsercs();
                    break;				
				case "0570fc":
                    houseData = new WebInfoExtracter.Website.P0570fcSpiderForBrowser();
                    break;
                case "zw0731":
                    houseData = new WebInfoExtracter.Website.Zw0731SpiderForBrowser();
                    break;
				case "qzfclm":
                    houseData = new WebInfoExtracter.Website.QzfclmSpiderForBrowser();
                    break;
                case "dyfcw":
                    houseData = new WebInfoExtracter.Website.DyfcwSpiderForBrowser();
                    break;
                case "91jlb":
                    houseData = new WebInfoExtracter.Website.P91jlbSpiderForBrowsercs();
                    break;
                case "yzfdc":
                    houseData = new WebInfoExtracter.Website.YzfdcSpiderForBrowser();
                    break;
                case "lcfcw":
                    houseData = new WebInfoExtracter.Website.LcfcwSpiderForBrowser();
                    break;
                case "5khouse":
                    houseData = new WebInfoExtracter.Website.P5khouseSpiderForBrowser();
                    break;
                case "fangyiju":
                    houseData = new WebInfoExtracter.Website.FangyijuSpiderForBrowser();
                    break;
                case "byfcw":
                    houseData = new WebInfoExtracter.Website.ByfcwSpiderForBrowser();
                    break;
                case "0597house":
                    houseData = new WebInfoExtracter.Website.P0597houseSpiderForBrowser();
                    break;
                case "0577home":
                    houseData = new WebInfoExtracter.Website.P0577homeSpiderForBrowser();
                    break;
                case "linzi123":
                    houseData = new WebInfoExtracter.Website.Linzi123SpiderForBrowser();
                    break;
                case "zblz":
                    houseData = new WebInfoExtracter.Website.ZblzSpiderForBrowser();
                    break;
                case "esfxx":
                    houseData = new WebInfoExtracter.Website.EsfxxSpiderForBrowser();
                    break;
                case "0719house":
                    houseData = new WebInfoExtracter.Website.P0719houseSpiderForBrowser();
                    break;
                case "syhfw":
                    houseData = new WebInfoExtracter.Website.SyhfwSpiderForBrowser();
                    break;
                case "05384":
                    houseData = new WebInfoExtracter.Website.P05384SpiderForBrowser();
                    break;
                case "gaogulou":
                    houseData = new WebInfoExtracter.Website.GaogulouSpiderForBrowser();
                    break;
                case "jiaodong":
                    houseData = new WebInfoExtracter.Website.JiaodongSpiderForBrowser();
                    break;
                case "mzhw":
                    houseData = new WebInfoExtracter.Website.MzhwSpiderForBrowser();
                    break;
                // "szhouse" maps to SzhomeSpiderForBrowser. Create maps the same key to
                // SzHousePost, so the reader and publisher for this key carry different class
                // names.
                case "szhouse":
                    houseData = new WebInfoExtracter.Website.SzhomeSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "wofang":
                    houseData = new WebInfoExtracter.Website.WofangSpiderForBrowser();
                    break;
#endif
                case "qufu123":
                    houseData = new WebInfoExtracter.Website.Qufu123SpiderForBrowser();
                    break;
                // The reader is chosen by the key alone, and its class name need not follow the
                // key. "360fdc" builds WuhanSpiderForBrowser, and "5j99" further down builds
                // XhjSpiderForBrowser. When changing either mapping, search by the key string
                // rather than by class name.
                case "360fdc":
                    houseData = new WebInfoExtracter.Website.WuhanSpiderForBrowser();
                    break;
#if ABSENT_SITES
                case "qfang":
                    houseData = new WebInfoExtracter.Website.QfangSpiderForBrowser();
                    break;
                case "koofang":
                    houseData = new WebInfoExtracter.Website.KoofangSpiderForBrowser();
                    break;
                // "lianjia" appears only in this method. Create returns null for it, so it can be
                // read from but not published to.
                case "lianjia":
                    houseData = new WebInfoExtracter.Website.LianjiaSpiderForBrowser();
                    break;
                case "centaline":
                    houseData = new WebInfoExtracter.Website.CentalineSpiderForBrowser();
                    break;
#endif
                // "0756fang" appears only in this method. Create returns null for it, so it can be
                // read from but not published to.
                case "0756fang":
                    houseData = new WebInfoExtracter.Website.D0756fangSpiderForBrowser();
                    break;
                case "5j99":
                    houseData = new WebInfoExtracter.Website.XhjSpiderForBrowser();
                    break;
                // Returning here gives the same null as breaking out and reaching the final
                // return. Any key not matched above ends up here, including null.
                default:
                    return houseData;
            }
            // Reached only after a case assigned a reader. Every case above assigns one, so the
            // value here is never null.
            return houseData;
        }
    }
}
