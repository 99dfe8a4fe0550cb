/*
 * Holds one batter's plate appearance on a score sheet and renders it in two ways: ToString builds
 * a one-line text summary, and MarkupCanvas draws paper-style scoring marks onto a Canvas inside a
 * rectangle the caller gives. The count, result code and text, furthest base and out details are
 * filled in through the Set methods, which store values as given without checking them. Each
 * drawing helper places its shapes by fractions of the box, and TranslatePct turns those fractions
 * into canvas coordinates, so the caller sets position and scale only through xorg, yorg, xSize
 * and ySize. MarkupCanvas only adds children to the canvas and never removes any, so calling it
 * twice on one canvas stacks two full sets of marks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace ScoreHelper
{
    public class ScoreSheetSquare
    {
        /// <summary>
        /// Picks the half-inning prefix in ToString: true gives "Bot", false gives "Top".
        /// </summary>
        public bool bHomeTeam;
        public int orderSpot;
        public int inningNumber;
        public RosterPlayer player;
        public RosterPlayer opposingPitcher;
        public int nBalls;
        public int nStrikes;
        public int nRBI;
        /// <summary>
        /// Drives which result circle MarkupCanvas draws and which text mark it writes in the
        /// middle of the box.
        /// </summary>
        public MainPage.PlayResult result;
        public String textResult;
        /// <summary>
        /// Starts as Bench, which neither ToString nor MarkupCanvas treats as reached. Only First,
        /// Second, Third and Home add base-path marks or a "reached" clause.
        /// </summary>
        public MainPage.BasePosition baseReached;
        /// <summary>
        /// Used together with baseReached to choose which base leg gets the out slash. The circled
        /// out number depends only on outNumber and ignores this flag.
        /// </summary>
        public Boolean bMadeAnOut;
        public int outNumber;
        /// <summary>
        /// Stays None unless SetOut receives a reason other than None. Once set, a later SetOut
        /// call that passes None leaves it unchanged.
        /// </summary>
        public MainPage.PlayResult onBasePutOut;        // in case of caught stealing or pick off

        /// <summary>
        /// Gives player and opposingPitcher fresh empty RosterPlayer objects, so ToString can read
        /// jerseyNumber and playerName before SetPlayer has ever been called.
        /// </summary>
        public ScoreSheetSquare()
        {
            bHomeTeam = false;
            orderSpot = 0;
            inningNumber = 0;
            player = new RosterPlayer();
            player.jerseyNumber = 0;
            player.playerName = "";
            opposingPitcher = new RosterPlayer();
            opposingPitcher.jerseyNumber = 0;
            opposingPitcher.playerName = "";
            nBalls = 0;
            nStrikes = 0;
            nRBI = 0;
            result = MainPage.PlayResult.None;
            textResult = "";
            baseReached = MainPage.BasePosition.Bench;
            bMadeAnOut = false;
            outNumber = 0;
            onBasePutOut = MainPage.PlayResult.None;
        }

        /// <summary>
        /// Stores the reference as passed, so later changes to that RosterPlayer show up in this
        /// square. ToString dereferences it, so it must not be null when text is built.
        /// </summary>
        public void SetPlayer(RosterPlayer pl)
        {
            player = pl;
        }

        /// <summary>
        /// Stores the reference as passed; nothing else in this class changes it.
        /// </summary>
        public void SetPitcher(RosterPlayer pl)
        {
            opposingPitcher = pl;
        }

        /// <summary>
        /// The inning is printed right after the half prefix with no separator, so bHome false with
        /// inning 7 starts the summary with "Top7".
        /// </summary>
        public void SetInningAndSpot(Boolean bHome, int numOrder, int inning)
        {
            bHomeTeam = bHome;
            orderSpot = numOrder;
            inningNumber = inning;
        }

        /// <summary>
        /// Overwrites all five fields together. The text is shown as-is in ToString, and for
        /// BatterOut results MarkupCanvas checks it for a leading "DP " or "TP " before drawing it.
        /// </summary>
        public void SetResultInfo(int balls, int strikes, int RBI, MainPage.PlayResult resultCode, String text)
        {
            nBalls = balls;
            nStrikes = strikes;
            nRBI = RBI;
            result = resultCode;
            textResult = text;
        }

        /// <summary>
        /// Replaces the earlier value rather than keeping the furthest base, so the caller must
        /// pass the final base the batter reached.
        /// </summary>
        public void SetMaxBase(MainPage.BasePosition baseName)
        {
            baseReached = baseName;
        }

        /// <summary>
        /// bOut and nOut are always overwritten, but reason is stored only when it isn't None. This
        /// lets a call that records only the out number keep a caught-stealing or pickoff code set
        /// earlier.
        /// </summary>
        public void SetOut(Boolean bOut, int nOut, MainPage.PlayResult reason)
        {
            bMadeAnOut = bOut;
            outNumber = nOut;
            if(reason != MainPage.PlayResult.None)
            {
                onBasePutOut = reason;
            }
        }

        /// <summary>
        /// Builds the summary piece by piece in a fixed order. For example, a home batter in inning
        /// 3, spot 5, with a 2-1 count, jersey 12, 2 RBI, stopped at second and made out 2 gives
        /// "Bot3, 5, 2-1 #12 &lt;name&gt;:|  &lt;text&gt;(&lt;result&gt;), 2 RBI, reached
        /// &lt;base&gt;, Out 2".
        /// </summary>
        public override string ToString()
        {
            string bullet = "";

            if (bHomeTeam)
            {
                bullet += "Bot";
            }
            else
            {
                bullet += "Top";
            }
            bullet += inningNumber.ToString();
            bullet += ", ";
            bullet += orderSpot.ToString();
            bullet += ", ";
            bullet += nBalls.ToString();
            bullet += "-";
            bullet += nStrikes.ToString();
            bullet += " ";
            bullet += "#";
            bullet += player.jerseyNumber.ToString();
            bullet += " ";
            bullet += player.playerName;
            bullet += ":|  ";
            bullet += textResult;
            bullet += "(";
            bullet += MainPage.ResultToString(result);
            bullet += ")";
            // now deal with rbi, bases reached and outs
            if (nRBI > 0)
            {
                // Only a positive RBI count is printed, so a zero or negative value adds nothing.
                bullet += ", ";
                bullet += nRBI;
                bullet += " RBI";
            }

            // Bench, and any other position outside these four, adds no "reached" clause.
            if (baseReached == MainPage.BasePosition.First || baseReached == MainPage.BasePosition.Second ||
                baseReached == MainPage.BasePosition.Third || baseReached == MainPage.BasePosition.Home)
            {
                bullet += ", reached " + MainPage.ShortBaseName(baseReached);
            }

            // The out number is printed whenever the flag is set, so an unset outNumber shows as
            // "Out 0".
            if (bMadeAnOut)
            {
                bullet += ", Out ";
                bullet += outNumber;
            }

            return bullet;
        }

        // Returns a valid image or NULL if something failed
        public System.Windows.Controls.Image ToImage()
        {
            // The relative URI is built from a fixed literal, so the image never depends on this
            // square's fields. Every call returns a new 100 by 100 Image element.
            Uri uri;
            if (Uri.TryCreate("ScoreBox_sm.jpg", UriKind.Relative, out uri))
            {
                var b = new BitmapImage(uri);
                Image image = new Image() { Source = b, Width = 100, Height = 100 };
                return image;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Children added later are drawn over earlier ones when their ZIndex is the same, so the
        /// order here sets the layering: count ticks, then result circle, base paths, RBI dots,
        /// center text, out number and finally the on-base putout label. The nested ifs draw each
        /// tick only when the one before it was drawn, so at most three ball ticks and two strike
        /// ticks appear, even for larger counts.
        /// </summary>
        public void MarkupCanvas(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            if (nBalls >= 1)
            {
                SetBall1(c, xorg, yorg, xSize, ySize);
                if (nBalls >= 2)
                {
                    SetBall2(c, xorg, yorg, xSize, ySize);
                    if (nBalls >= 3)
                    {
                        SetBall3(c, xorg, yorg, xSize, ySize);
                    }
                }
            }
            if (nStrikes >= 1)
            {
                SetStrike1(c, xorg, yorg, xSize, ySize);
                if (nStrikes >= 2)
                {
                    SetStrike2(c, xorg, yorg, xSize, ySize);
                }
            }
            // result holds a single value, so at most one of these five circles is drawn. They
            // share the left column and differ only in vertical position.
            if (result == MainPage.PlayResult.Single)
            {
                Circle1B(c, xorg, yorg, xSize, ySize);
            }
            if (result == MainPage.PlayResult.Double)
            {
                Circle2B(c, xorg, yorg, xSize, ySize);
            }
            if (result == MainPage.PlayResult.Triple)
            {
                Circle3B(c, xorg, yorg, xSize, ySize);
            }
            if (result == MainPage.PlayResult.Homerun)
            {
                CircleHR(c, xorg, yorg, xSize, ySize);
            }
            if (result == MainPage.PlayResult.Walk)
            {
                CircleBB(c, xorg, yorg, xSize, ySize);
            }
            // Each base level draws every leg up to that base, and when bMadeAnOut is set it adds
            // an out slash on the next leg. For example, Second draws home-to-first and
            // first-to-second, then marks the out halfway toward third. Home draws the filled
            // diamond instead of lines and has no out mark.
            if (baseReached == MainPage.BasePosition.First)
            {
                ReachedFirst(c, xorg, yorg, xSize, ySize);
                if (bMadeAnOut)
                {
                    OutSecond(c, xorg, yorg, xSize, ySize);
                }
            }
            else if (baseReached == MainPage.BasePosition.Second)
            {
                ReachedFirst(c, xorg, yorg, xSize, ySize);
                ReachedSecond(c, xorg, yorg, xSize, ySize);
                if (bMadeAnOut)
                {
                    OutThird(c, xorg, yorg, xSize, ySize);
                }
            }
            else if (baseReached == MainPage.BasePosition.Third)
            {
                ReachedFirst(c, xorg, yorg, xSize, ySize);
                ReachedSecond(c, xorg, yorg, xSize, ySize);
                ReachedThird(c, xorg, yorg, xSize, ySize);
                if (bMadeAnOut)
                {
                    OutHome(c, xorg, yorg, xSize, ySize);
                }
            }
            else if (baseReached == MainPage.BasePosition.Home)
            {
                ReachedHome(c, xorg, yorg, xSize, ySize);
            }
            // Called every time; SetRBI checks nRBI itself and draws nothing when it is below 1.
            SetRBI(c, xorg, yorg, xSize, ySize);
            if (result == MainPage.PlayResult.BatterOut)
            {
                // The prefix must match exactly, including case and the trailing space. "DP 6-4-3"
                // is split into "DP" on the first line and "6-4-3" below it, while "DP6-4-3" falls
                // through to the single-line branch.
                if (textResult.StartsWith("DP "))
                {
                    SetTwoLineResult("DP", textResult.Substring(3), c, xorg, yorg, xSize, ySize);
                }
                else if (textResult.StartsWith("TP "))
                {
                    SetTwoLineResult("TP", textResult.Substring(3), c, xorg, yorg, xSize, ySize);
                }
                else
                {
                    SetBatterOutResult(textResult, c, xorg, yorg, xSize, ySize);
                }
            }
            else if (result == MainPage.PlayResult.Sacrifice)
            {
                SetTwoLineResult("SAC", textResult, c, xorg, yorg, xSize, ySize);
            }
            else if(result == MainPage.PlayResult.SacFly)
            {
                // Prepends "S" to the stored text, so a text of "8" is drawn as "S8" with the same
                // length-based font sizing as any other batter-out mark.
                SetBatterOutResult("S"+textResult, c, xorg, yorg, xSize, ySize);
            }
            else if (result == MainPage.PlayResult.KSwinging ||
                    result == MainPage.PlayResult.KLooking)
            {
                SetStrikeout(c, xorg, yorg, xSize, ySize);
            }
            else if (result == MainPage.PlayResult.CatcherInt)
            {
                // Catcher interference, dropped third strike, fielder's choice and hit-by-pitch
                // all write MainPage's short label in the top band. Only Error writes the stored
                // textResult instead.
                SetUnusualReach(MainPage.ResultToShortString(result), c, xorg, yorg, xSize, ySize);
            }
            else if (result == MainPage.PlayResult.DroppedThird)
            {
                SetUnusualReach(MainPage.ResultToShortString(result), c, xorg, yorg, xSize, ySize);
            }
            else if (result == MainPage.PlayResult.FieldersChoice)
            {
                SetUnusualReach(MainPage.ResultToShortString(result), c, xorg, yorg, xSize, ySize);
            }
            else if (result == MainPage.PlayResult.Error)
            {
                SetUnusualReach(textResult, c, xorg, yorg, xSize, ySize);
            }
            else if(result == MainPage.PlayResult.HitByPitch)
            {
                SetUnusualReach(MainPage.ResultToShortString(result), c, xorg, yorg, xSize, ySize);

            }
            // Checked on its own, separate from bMadeAnOut, so any positive outNumber gets a
            // circled number.
            if(outNumber > 0)
            {
                SetOutNumber(c, xorg, yorg, xSize, ySize);
            }
            if (onBasePutOut != MainPage.PlayResult.None)
            {
                SetOnBasePutout(c, xorg, yorg, xSize, ySize);
            }

         }

        /// <summary>
        /// With xorg 0 and xSize 100, this draws a short tick from (90,9) to (100,0) in the
        /// top-right corner. Each later ball tick moves about 0.1 of the box width to the left.
        /// </summary>
        private void SetBall1(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.9, xorg, xSize); ln.Y1 = TranslatePct(0.09, yorg, ySize);
            ln.X2 = TranslatePct(1.0, xorg, xSize); ln.Y2 = TranslatePct(0.0, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }

        private void SetBall2(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.8, xorg, xSize); ln.Y1 = TranslatePct(0.09, yorg, ySize);
            ln.X2 = TranslatePct(0.89, xorg, xSize); ln.Y2 = TranslatePct(0.02, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }

        private void SetBall3(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.7, xorg, xSize); ln.Y1 = TranslatePct(0.093, yorg, ySize);
            ln.X2 = TranslatePct(0.79, xorg, xSize); ln.Y2 = TranslatePct(0.02, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }

        /// <summary>
        /// Strike ticks use the same x spans as the balls, one row lower, between 0.1 and 0.2 of
        /// the height.
        /// </summary>
        private void SetStrike1(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.9, xorg, xSize); ln.Y1 = TranslatePct(0.2, yorg, ySize);
            ln.X2 = TranslatePct(1.0, xorg, xSize); ln.Y2 = TranslatePct(0.1, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }

        private void SetStrike2(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.8, xorg, xSize); ln.Y1 = TranslatePct(0.2, yorg, ySize);
            ln.X2 = TranslatePct(0.89, xorg, xSize); ln.Y2 = TranslatePct(0.12, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }

        /// <summary>
        /// Width and height pass org 0 to TranslatePct, so they are pure lengths: a quarter of the
        /// box. Positions are set through Canvas attached properties, which take effect whether
        /// they are set before or after the element is added.
        /// </summary>
        private void Circle1B(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Ellipse ell = new Ellipse();
            ell.Width = TranslatePct(0.25, 0, xSize);
            ell.Height = TranslatePct(0.25, 0, ySize);
            ell.Stroke = new SolidColorBrush(Colors.Black);
            ell.StrokeThickness = 4;
            c.Children.Add(ell);
            Canvas.SetLeft(ell, TranslatePct(0.0, xorg, xSize));
            Canvas.SetTop(ell, TranslatePct(0.0,yorg,ySize));
         }
        /// <summary>
        /// Each circle in the column sits 0.2 of the height below the last one but is 0.25 tall, so
        /// neighbouring circles would overlap by 0.05 if two were ever drawn.
        /// </summary>
        private void Circle2B(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Ellipse ell = new Ellipse();
            ell.Width = TranslatePct(0.25, 0, xSize);
            ell.Height = TranslatePct(0.25, 0, ySize);
            ell.Stroke = new SolidColorBrush(Colors.Black);
            ell.StrokeThickness = 4;
            c.Children.Add(ell);
            Canvas.SetLeft(ell, TranslatePct(0.0, xorg, xSize));
            Canvas.SetTop(ell, TranslatePct(0.2, yorg, ySize));}
        private void Circle3B(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Ellipse ell = new Ellipse();
            ell.Width = TranslatePct(0.25, 0, xSize);
            ell.Height = TranslatePct(0.25, 0, ySize);
            ell.Stroke = new SolidColorBrush(Colors.Black);
            ell.StrokeThickness = 4;
            c.Children.Add(ell);
            Canvas.SetLeft(ell, TranslatePct(0.0, xorg, xSize));
            Canvas.SetTop(ell, TranslatePct(0.4, yorg, ySize));
        }
        private void CircleHR(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Ellipse ell = new Ellipse();
            ell.Width = TranslatePct(0.25, 0, xSize);
            ell.Height = TranslatePct(0.25, 0, ySize);
            ell.Stroke = new SolidColorBrush(Colors.Black);
            ell.StrokeThickness = 4;
            c.Children.Add(ell);
            Canvas.SetLeft(ell, TranslatePct(0.0, xorg, xSize));
            Canvas.SetTop(ell, TranslatePct(0.6, yorg, ySize));
        }
        private void CircleBB(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Ellipse ell = new Ellipse();
            ell.Width = TranslatePct(0.25, 0, xSize);
            ell.Height = TranslatePct(0.25, 0, ySize);
            ell.Stroke = new SolidColorBrush(Colors.Black);
            ell.StrokeThickness = 4;
            c.Children.Add(ell);
            Canvas.SetLeft(ell, TranslatePct(0.0, xorg, xSize));
            Canvas.SetTop(ell, TranslatePct(0.8, yorg, ySize));
        }
        /// <summary>
        /// The diamond's corners, as fractions of the box, are home (0.58,0.95), first (0.88,0.64),
        /// second (0.58,0.34) and third (0.28,0.64). This helper draws the home-to-first leg.
        /// </summary>
        private void ReachedFirst(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.58, xorg, xSize); ln.Y1 = TranslatePct(0.95, yorg, ySize);
            ln.X2 = TranslatePct(0.88, xorg, xSize); ln.Y2 = TranslatePct(0.64, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }

        private void ReachedSecond(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.88, xorg, xSize); ln.Y1 = TranslatePct(0.64, yorg, ySize);
            ln.X2 = TranslatePct(0.58, xorg, xSize); ln.Y2 = TranslatePct(0.34, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }
        /// <summary>
        /// The first stroke runs from first base to the exact midpoint of the leg to second:
        /// (0.88+0.58)/2 = 0.73 and (0.64+0.34)/2 = 0.49. The second, shorter stroke crosses that
        /// end point to show where the runner was put out.
        /// </summary>
        private void OutSecond(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.88, xorg, xSize); ln.Y1 = TranslatePct(0.64, yorg, ySize);
            ln.X2 = TranslatePct(0.73, xorg, xSize); ln.Y2 = TranslatePct(0.49, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
            ln = new Line();
            ln.X1 = TranslatePct(0.70, xorg, xSize); ln.Y1 = TranslatePct(0.53, yorg, ySize);
            ln.X2 = TranslatePct(0.76, xorg, xSize); ln.Y2 = TranslatePct(0.46, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }
        private void ReachedThird(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.58, xorg, xSize); ln.Y1 = TranslatePct(0.34, yorg, ySize);
            ln.X2 = TranslatePct(0.28, xorg, xSize); ln.Y2 = TranslatePct(0.64, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }
        /// <summary>
        /// Runs from second base to the midpoint toward third, (0.43,0.49), then adds a short
        /// crossbar at that point.
        /// </summary>
        private void OutThird(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.58, xorg, xSize); ln.Y1 = TranslatePct(0.34, yorg, ySize);
            ln.X2 = TranslatePct(0.43, xorg, xSize); ln.Y2 = TranslatePct(0.49, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
            ln = new Line();
            ln.X1 = TranslatePct(0.4, xorg, xSize); ln.Y1 = TranslatePct(0.46, yorg, ySize);
            ln.X2 = TranslatePct(0.45, xorg, xSize); ln.Y2 = TranslatePct(0.52, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
        }
        /// <summary>
        /// A Polygon closes from its last point back to its first, so these four corners give the
        /// whole diamond, filled dark gray, to mark a run scored.
        /// </summary>
        private void ReachedHome(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Polygon diamond = new Polygon();
            diamond.Points = new PointCollection();
            diamond.Points.Add(new Point(TranslatePct(0.58, xorg, xSize), TranslatePct(0.95, yorg, ySize)));
            diamond.Points.Add(new Point(TranslatePct(0.88, xorg, xSize), TranslatePct(0.64, yorg, ySize)));
            diamond.Points.Add(new Point(TranslatePct(0.58, xorg, xSize), TranslatePct(0.34, yorg, ySize)));
            diamond.Points.Add(new Point(TranslatePct(0.28, xorg, xSize), TranslatePct(0.64, yorg, ySize)));
            diamond.Stroke = new SolidColorBrush(Colors.Black);
            diamond.StrokeThickness = 4;
            diamond.Fill = new SolidColorBrush(Colors.DarkGray);
            c.Children.Add(diamond);
        }
        /// <summary>
        /// Runs from third base to about the midpoint of the leg to home, then adds a short
        /// crossbar there.
        /// </summary>
        private void OutHome(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line ln = new Line();
            ln.X1 = TranslatePct(0.28, xorg, xSize); ln.Y1 = TranslatePct(0.64, yorg, ySize);
            ln.X2 = TranslatePct(0.43, xorg, xSize); ln.Y2 = TranslatePct(0.78, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);
            ln = new Line();
            ln.X1 = TranslatePct(0.4, xorg, xSize); ln.Y1 = TranslatePct(0.81, yorg, ySize);
            ln.X2 = TranslatePct(0.46, xorg, xSize); ln.Y2 = TranslatePct(0.75, yorg, ySize);
            ln.Stroke = new SolidColorBrush(Colors.Black);
            ln.StrokeThickness = 4;
            c.Children.Add(ln);

        }
        /// <summary>
        /// Draws one dot per RBI in a 2x2 grid at the bottom right, in the order (0.8,0.8),
        /// (0.9,0.8), (0.8,0.9), (0.9,0.9). Counts above four still show four. The dots are 0.08
        /// wide on a 0.1 spacing, leaving small gaps between them.
        /// </summary>
        private void SetRBI(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            if (nRBI >= 1)
            {
                Ellipse ell = new Ellipse();
                ell.Width = TranslatePct(0.08, 0, xSize);
                ell.Height = TranslatePct(0.08, 0, ySize);
                ell.Stroke = new SolidColorBrush(Colors.Black);
                ell.StrokeThickness = 4;
                c.Children.Add(ell);
                Canvas.SetLeft(ell, TranslatePct(0.8, xorg, xSize));
                Canvas.SetTop(ell, TranslatePct(0.8, yorg, ySize));
            }
            if (nRBI >= 2)
            {
                Ellipse ell = new Ellipse();
                ell.Width = TranslatePct(0.08, 0, xSize);
                ell.Height = TranslatePct(0.08, 0, ySize);
                ell.Stroke = new SolidColorBrush(Colors.Black);
                ell.StrokeThickness = 4;
                c.Children.Add(ell);
                Canvas.SetLeft(ell, TranslatePct(0.9, xorg, xSize));
                Canvas.SetTop(ell, TranslatePct(0.8, yorg, ySize));
            }
            if (nRBI >= 3)
            {
                Ellipse ell = new Ellipse();
                ell.Width = TranslatePct(0.08, 0, xSize);
                ell.Height = TranslatePct(0.08, 0, ySize);
                ell.Stroke = new SolidColorBrush(Colors.Black);
                ell.StrokeThickness = 4;
                c.Children.Add(ell);
                Canvas.SetLeft(ell, TranslatePct(0.8, xorg, xSize));
                Canvas.SetTop(ell, TranslatePct(0.9, yorg, ySize));
            }
            if (nRBI >= 4)
            {
                Ellipse ell = new Ellipse();
                ell.Width = TranslatePct(0.08, 0, xSize);
                ell.Height = TranslatePct(0.08, 0, ySize);
                ell.Stroke = new SolidColorBrush(Colors.Black);
                ell.StrokeThickness = 4;
                c.Children.Add(ell);
                Canvas.SetLeft(ell, TranslatePct(0.9, xorg, xSize));
                Canvas.SetTop(ell, TranslatePct(0.9, yorg, ySize));
            }
        }

        /// <summary>
        /// The text box is 0.4 wide, starting at x 0.2, near the top of the square, between the
        /// result-circle column and the ball ticks that start at 0.7. No font size is set, so the
        /// TextBlock's default size applies.
        /// </summary>
        private void SetUnusualReach(String str, Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            TextBlock textThing = new TextBlock();
            textThing.VerticalAlignment = VerticalAlignment.Top;
            textThing.HorizontalAlignment = HorizontalAlignment.Left;
            textThing.Width = TranslatePct(0.4, 0, xSize);
            textThing.Height = TranslatePct(0.3, 0, ySize);
            textThing.Text = str;
            textThing.TextAlignment = TextAlignment.Center;
            textThing.Foreground = new SolidColorBrush(Colors.Black);
            textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
            textThing.FontWeight = FontWeights.Bold;
            c.Children.Add(textThing);
            Canvas.SetLeft(textThing, TranslatePct(0.2, xorg, xSize));
            Canvas.SetTop(textThing, TranslatePct(0.02, yorg, ySize));
        }

        /// <summary>
        /// The font shrinks with text length. Up to 5 characters, such as "F8", get size 30; 6 to
        /// 10 get size 20, condensed; 11 or more get size 12, extra-condensed. The box spans the
        /// full width starting at 0.38 of the height.
        /// </summary>
        private void SetBatterOutResult(String str, Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            TextBlock textThing = new TextBlock();
            textThing.VerticalAlignment = VerticalAlignment.Top;
            textThing.HorizontalAlignment = HorizontalAlignment.Left;
            textThing.Width = TranslatePct(1.0, 0, xSize);
            textThing.Height = TranslatePct(0.3, 0, ySize);
            textThing.Text = str;
            textThing.TextAlignment = TextAlignment.Left;
            textThing.Foreground = new SolidColorBrush(Colors.Black);
            textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
            textThing.FontWeight = FontWeights.Bold;
            if (str.Length > 10)
            {
                textThing.FontSize = 12;
                textThing.FontStretch = FontStretches.ExtraCondensed;
            }
            else if (str.Length > 5)
            {
                textThing.FontSize = 20;
                textThing.FontStretch = FontStretches.Condensed;
            }
            else
            {
                textThing.FontSize = 30;
            }
            c.Children.Add(textThing);
            Canvas.SetLeft(textThing, TranslatePct(0, xorg, xSize));
            Canvas.SetTop(textThing, TranslatePct(0.38, yorg, ySize));
        }

        /// <summary>
        /// MarkupCanvas calls this only for the two strikeout results, so the else branch handles
        /// the looking case. There, three lines form a backwards K: a vertical stroke at x 0.7 and
        /// two arms from the left that meet it at (0.7,0.55).
        /// </summary>
        void SetStrikeout(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            if (result == MainPage.PlayResult.KSwinging)
            {
                TextBlock textThing = new TextBlock();
                textThing.VerticalAlignment = VerticalAlignment.Top;
                textThing.HorizontalAlignment = HorizontalAlignment.Left;
                textThing.Width = TranslatePct(0.4, 0, xSize);
                textThing.Height = TranslatePct(0.3, 0, ySize);
                textThing.Text = "K";
                textThing.TextAlignment = TextAlignment.Center;
                textThing.Foreground = new SolidColorBrush(Colors.Black);
                textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
                textThing.FontWeight = FontWeights.Bold;
                textThing.FontSize = 30;
                c.Children.Add(textThing);
                Canvas.SetLeft(textThing, TranslatePct(0.38, xorg, xSize));
                Canvas.SetTop(textThing, TranslatePct(0.38, yorg, ySize));
            }
            else
            {
                // reverse K - three lines
                Line ln = new Line();
                ln.X1 = TranslatePct(0.7, xorg, xSize); ln.Y1 = TranslatePct(0.38, yorg, ySize);
                ln.X2 = TranslatePct(0.7, xorg, xSize); ln.Y2 = TranslatePct(0.71, yorg, ySize);
                ln.Stroke = new SolidColorBrush(Colors.Black);
                ln.StrokeThickness = 4;
                c.Children.Add(ln);
                ln = new Line();
                ln.X1 = TranslatePct(0.55, xorg, xSize); ln.Y1 = TranslatePct(0.41, yorg, ySize);
                ln.X2 = TranslatePct(0.7, xorg, xSize); ln.Y2 = TranslatePct(0.55, yorg, ySize);
                ln.Stroke = new SolidColorBrush(Colors.Black);
                ln.StrokeThickness = 4;
                c.Children.Add(ln);
                ln = new Line();
                ln.X1 = TranslatePct(0.52, xorg, xSize); ln.Y1 = TranslatePct(0.7, yorg, ySize);
                ln.X2 = TranslatePct(0.7, xorg, xSize); ln.Y2 = TranslatePct(0.55, yorg, ySize);
                ln.Stroke = new SolidColorBrush(Colors.Black);
                ln.StrokeThickness = 4;
                c.Children.Add(ln);
            }

        }

        /// <summary>
        /// The first label is always size 25 at 0.2 of the height. The second label sits at 0.4 and
        /// uses the same length-based sizing as SetBatterOutResult, so a three-character play like
        /// "643" is drawn at size 30.
        /// </summary>
        void SetTwoLineResult(String str1, String str2, Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            TextBlock textThing = new TextBlock();
            textThing.VerticalAlignment = VerticalAlignment.Top;
            textThing.HorizontalAlignment = HorizontalAlignment.Left;
            textThing.Width = TranslatePct(1.0, 0, xSize);
            textThing.Height = TranslatePct(0.3, 0, ySize);
            textThing.Text = str1;
            textThing.TextAlignment = TextAlignment.Left;
            textThing.Foreground = new SolidColorBrush(Colors.Black);
            textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
            textThing.FontWeight = FontWeights.Bold;
            textThing.FontSize = 25;
            c.Children.Add(textThing);
            Canvas.SetLeft(textThing, TranslatePct(0, xorg, xSize));
            Canvas.SetTop(textThing, TranslatePct(0.2, yorg, ySize));

            textThing = new TextBlock();
            textThing.VerticalAlignment = VerticalAlignment.Top;
            textThing.HorizontalAlignment = HorizontalAlignment.Left;
            textThing.Width = TranslatePct(1.0, 0, xSize);
            textThing.Height = TranslatePct(0.2, 0, ySize);
            textThing.Text = str2;
            textThing.TextAlignment = TextAlignment.Left;
            textThing.Foreground = new SolidColorBrush(Colors.Black);
            textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
            textThing.FontWeight = FontWeights.Bold;
            if (str2.Length > 10)
            {
                textThing.FontSize = 12;
                textThing.FontStretch = FontStretches.ExtraCondensed;
            }
            else if (str2.Length > 5)
            {
                textThing.FontSize = 20;
                textThing.FontStretch = FontStretches.Condensed;
            }
            else
            {
                textThing.FontSize = 30;
            }
            c.Children.Add(textThing);
            Canvas.SetLeft(textThing, TranslatePct(0, xorg, xSize));
            Canvas.SetTop(textThing, TranslatePct(0.4, yorg, ySize));
        }

        /// <summary>
        /// Public and not called by MarkupCanvas, so the caller must invoke it separately. It draws
        /// a thicker line (6 versus 4) along the box's bottom edge, y = yorg + ySize.
        /// </summary>
        public void SetEndOfInningMark(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            Line line = new Line();
            line.X1 = TranslatePct(0, xorg, xSize); line.Y1 = TranslatePct(1.0, yorg, ySize);
            line.X2 = TranslatePct(1.0, xorg, xSize); line.Y2 = TranslatePct(1.0, yorg, ySize);
            line.Stroke = new SolidColorBrush(Colors.Black);
            line.StrokeThickness = 6;
            c.Children.Add(line);
        }

        /// <summary>
        /// The number and its circle get the same top-left point, so the digit sits in the circle's
        /// upper-left area. When the runner stopped at first, second or third, both go near the
        /// middle of the diamond at (0.43,0.51); otherwise they go lower at (0.40,0.73).
        /// </summary>
        private void SetOutNumber(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {
            TextBlock textThing = new TextBlock();
            textThing.VerticalAlignment = VerticalAlignment.Top;
            textThing.HorizontalAlignment = HorizontalAlignment.Left;
            textThing.Width = TranslatePct(0.25, 0, xSize);
            textThing.Height = TranslatePct(0.25, 0, ySize);
            textThing.Text = outNumber.ToString();
            textThing.TextAlignment = TextAlignment.Left;
            textThing.Foreground = new SolidColorBrush(Colors.Black);
            textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
            textThing.FontWeight = FontWeights.Bold;
            textThing.FontSize = 16;
            c.Children.Add(textThing);
            if(baseReached == MainPage.BasePosition.First ||
                    baseReached == MainPage.BasePosition.Second ||
                    baseReached == MainPage.BasePosition.Third)
            {
                Canvas.SetLeft(textThing, TranslatePct(0.43, xorg, xSize));
                Canvas.SetTop(textThing, TranslatePct(0.51, yorg, ySize));
            }
            else
            {
                Canvas.SetLeft(textThing, TranslatePct(0.40, xorg, xSize));
                Canvas.SetTop(textThing, TranslatePct(0.73, yorg, ySize));
            }
            // add a circle
            Ellipse ell = new Ellipse();
            ell.Width = TranslatePct(0.27, 0, xSize);
            ell.Height = TranslatePct(0.27, 0, ySize);
            ell.Stroke = new SolidColorBrush(Colors.Black);
            ell.StrokeThickness = 4;
            c.Children.Add(ell);
            if (baseReached == MainPage.BasePosition.First ||
                    baseReached == MainPage.BasePosition.Second ||
                    baseReached == MainPage.BasePosition.Third)
            {
                Canvas.SetLeft(ell, TranslatePct(0.43, xorg, xSize));
                Canvas.SetTop(ell, TranslatePct(0.51, yorg, ySize));
            }
            else
            {
                Canvas.SetLeft(ell, TranslatePct(0.40, xorg, xSize));
                Canvas.SetTop(ell, TranslatePct(0.73, yorg, ySize));
            }
        }

        /// <summary>
        /// The label moves to a spot that depends on the base the runner held. For Bench, Home or
        /// any other value, no Left or Top is set, so the Canvas draws the label at its own
        /// top-left corner.
        /// </summary>
        private void SetOnBasePutout(Canvas c, double xorg, double yorg, double xSize, double ySize)
        {

            TextBlock textThing = new TextBlock();
            textThing.VerticalAlignment = VerticalAlignment.Top;
            textThing.HorizontalAlignment = HorizontalAlignment.Left;
            textThing.Width = TranslatePct(0.4, 0, xSize);
            textThing.Height = TranslatePct(0.3, 0, ySize);
            textThing.Text = MainPage.ResultToShortString(onBasePutOut);
            textThing.TextAlignment = TextAlignment.Center;
            textThing.Foreground = new SolidColorBrush(Colors.Black);
            textThing.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/Fonts.zip#MV Boli");
            textThing.FontSize = 16;
            textThing.FontWeight = FontWeights.Bold;
            c.Children.Add(textThing);
            if (baseReached == MainPage.BasePosition.First)
            {
                Canvas.SetLeft(textThing, TranslatePct(0.45, xorg, xSize));
                Canvas.SetTop(textThing, TranslatePct(0.25, yorg, ySize));
             }
            else if(baseReached == MainPage.BasePosition.Second)
            {
                Canvas.SetLeft(textThing, TranslatePct(0.17, xorg, xSize));
                Canvas.SetTop(textThing, TranslatePct(0.46, yorg, ySize));
            }
            else if(baseReached == MainPage.BasePosition.Third)
            {
                Canvas.SetLeft(textThing, TranslatePct(0.32, xorg, xSize));
                Canvas.SetTop(textThing, TranslatePct(0.78, yorg, ySize));
            }
        }

        // make a little place to hold the math

       
        private double TranslatePct(double pct, double org, double size)
        {
            return org + pct*size;
        }
      }  // class ScoreSheetSquare
}
