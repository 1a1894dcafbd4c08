/*
 * Drives the gameplay camera and a gradient backdrop that a second camera renders. Start reads the
 * level index, builds the backdrop through GradientStart (which calls Intro), and finds the Player
 * and Motor objects. Each Update then decays the shared shake value, applies a random shake, and
 * steers and moves the root rig in either the chase view ("on") or a top-down view. It also sets
 * the field of view and finally calls GradientUpdate to resize and recolour the backdrop. Other
 * scripts write the static fields (on, shakeMgt, zAngle, tc, bc, target) to trigger flashes and
 * shakes, and Ending fades out and loads the next scene.
 */
using UnityEngine;

using System;

using System.Collections;



[Serializable]

public class CameraScript : MonoBehaviour {

  

    public  Camera cam;

    /// <summary>
    /// Per-level palettes indexed by TitleScript.levelIndex, so each needs an entry for every level
    /// index that can occur.
    /// </summary>
    public Color[] topColors,centerColors;

    /// <summary>
    /// Copies of this level's palette entries. GradientUpdate rewrites some channels each frame
    /// from shakeMgt, and because Color is a struct the serialized arrays stay untouched.
    /// </summary>
    Color tColor,cColor;   

    /// <summary>
    /// Layer that only the gradient camera renders; GradientStart clamps it to 0..31.
    /// </summary>
    int gradientLayer = 7;

    Camera gradientCam;

    

    Mesh mesh;

    GameObject gradientPlane;

    Material mat;



    Transform gc_t,t,timer;

    /// <summary>
    /// Colour of the backdrop's top and bottom edges, and the colour tc and cc blend toward when
    /// not on; Intro sets it to black.
    /// </summary>
    Color sc;



    /// <summary>
    /// Backdrop colours for the upper band (tc) and lower band (bc), plus the colour bc drifts
    /// toward. Other scripts assign tc and bc directly for instant flashes, which GradientUpdate
    /// then blends back.
    /// </summary>
    [NonSerialized]

    public static Color tc ,bc, bColor =Color.black; 

    Color cc;



    /// <summary>
    /// True for the low chase view, false for the high top-down view; O toggles it while the car is
    /// alive.
    /// </summary>
    [NonSerialized]

    public static bool on;



    Transform motor;

   

    /// <summary>
    /// target is what the rig turns toward. It falls back to player whenever it is unset, the
    /// player is dead, or it drops below z -10.
    /// </summary>
    [NonSerialized]

    public static Transform player,target;

    /// <summary>
    /// Shake strength in degrees; Update keeps it between 0.2 and 3.99 and decays it toward 0.2.
    /// </summary>
    [NonSerialized]

    public static float shakeMgt;

    Vector3 shake;



    float yAngle;

    /// <summary>
    /// Extra roll in degrees added to the root; Update eases it back to 0 at a rate of 5 per
    /// second.
    /// </summary>
    [NonSerialized]

    public static float zAngle;



    /// <summary>
    /// True while the root's pitch reads within 10 degrees; it chooses the backdrop zoom in
    /// GradientUpdate.
    /// </summary>
    bool skyline;

    Vector3 newPos;

    int layerMask;

    RaycastHit hit;

	float x;

  Transform root;

	int sWidth,sHeight;

  int  index;

public Material material,gradient_material;

  int sZ;

  float shakeZ;

  int shakeZInt;

  float sin,ySin;

  Quaternion rotation;

  bool end;

  /// <summary>
  /// The palette index must be read before GradientStart. Objects named exactly Player and Motor
  /// must exist, or Find returns null and the transform access throws.
  /// </summary>
  public void Start() {

	    t = transform;

     

		index=TitleScript.levelIndex;

		tColor=topColors[index];

		cColor=centerColors[index];



		sWidth=Screen.width;

		sHeight=Screen.height;



      GradientStart();

 

       player =GameObject.Find("Player").transform;

	   motor=GameObject.Find("Motor").transform;



      root=t.root; 

  

       newPos =new Vector3(0,60,10);



       x =motor.position.x;  



       layerMask =1<<11;



 }



  public void Update() {



       

    // Green runs from 0.1+0.2/3.5 ≈ 0.16 at resting shake up to 1, which it reaches at shakeMgt
    // 3.15.
    material.SetColor("_TintColor",new Color(1,Mathf.Clamp01(0.1f+shakeMgt/3.5f),0));

     

    // localEulerAngles is reported in 0..360, so only pitches between 0 and 10 degrees count as
    // the skyline view.
    if(Mathf.Abs(root.localEulerAngles.x)>10)

      skyline=false;

    else

      skyline=true;

      

		if(Input.GetKeyDown(KeyCode.O) && !CarScript.dead)

			on=!on;



        

         zAngle =Mathf.Lerp(zAngle,0,Time.deltaTime*5); 



          // There are three cases. Above 4 the value is clamped to 3.99. Between 0.2 and 4 it
          // decays by 5+index/2 per second, using integer division, so index 3 gives 6. At or
          // below 0.2 it is held at the resting value of 0.2.
          if(shakeMgt>0.2f) 

            if (shakeMgt<4)

            shakeMgt-= Time.deltaTime*(5+index/2);

             else

            shakeMgt=3.99f;

          else

           shakeMgt=0.2f;

            

         

         shakeZ=Mathf.LerpAngle(shakeZ,0,Time.deltaTime*15);
         
         // Each axis gets a fresh random offset of up to ±shakeMgt degrees per frame. It is
         // applied to this transform's local rotation, so it stays separate from the root's
         // steering.
         shake=new Vector3(UnityEngine.Random.Range(-shakeMgt,shakeMgt)
                    ,UnityEngine.Random.Range(-shakeMgt,shakeMgt),(shakeZ+UnityEngine.Random.Range(-shakeMgt,shakeMgt)));
           

         t.localEulerAngles=shake;

          if(!target || CarScript.dead)

		  target=player;

		  else {
		  if(target)
		  if(target.position.z<-10)

		  target=player;

		  // The yaw goal is 90 minus the angle between the camera's right vector and the direction
		  // to the target, which is 0 when the target is straight ahead.
		  yAngle=90-Vector3.Angle(t.right,(target.position-root.position));

		  // Shifts the rig sideways by a fifth of the target's lateral offset, in the opposite
		  // direction: a target 10 units right of the root puts the goal x 2 units left of the
		  // player.
		  x=player.position.x-(target.position.x-root.position.x)/5;

          }

         

          if(on){

        // A pitch of exactly 90 is what the top-down branch sets. On leaving that view the rig is
        // reset to 45 degrees and pulled back to z -100 so it sweeps in.
        if(root.eulerAngles.x==90) {

            root.eulerAngles =new Vector3(45,root.eulerAngles.y,root.eulerAngles.z);
            root.position= new Vector3(root.position.x,root.position.y,-100);

        }

		
      // sin is a smoothed copy of twice the shake; it speeds the vertical bob's phase and widens
      // the sideways sway below.
      sin=Mathf.Lerp(sin,shakeMgt*2,Time.deltaTime);	

		ySin=Mathf.Sin(Time.time+sin*2.5f)*0.25f;

		// z uses unscaledDeltaTime so the pull-back keeps moving in slow motion; stronger shake
		// pushes the rig slightly forward.
		root.position= new Vector3(Mathf.Lerp(root.position.x,x,Time.deltaTime*15),
        1.5f+ySin,
        Mathf.Lerp(root.position.z, -2.5f+shakeMgt/5-shake.z/180, Time.unscaledDeltaTime * 5));

		t.localPosition=new Vector3 (Mathf.Clamp(Mathf.Sin(Time.time*2)*sin*2,-5,5),0,0);
          

        // A rocket target overrides the normal steering: the rig looks straight at it and the
        // lower band turns blue.
        if(target && target.CompareTag("Rocket")) {

            rotation = Quaternion.LookRotation(target.position - root.position);
 		    root.rotation=Quaternion.Lerp(root.rotation,rotation,Time.deltaTime*5);
            bColor=Color.blue;

        }else {

		// Pitch levels out, yaw follows yAngle, and roll follows zAngle plus a ±5 degree wobble.
		root.eulerAngles= new Vector3(Mathf.LerpAngle(root.eulerAngles.x,0,Time.deltaTime*5),
        Mathf.LerpAngle(root.eulerAngles.y,yAngle,Time.deltaTime*5),
        Mathf.LerpAngle(root.eulerAngles.z, zAngle+ Mathf.Sin(Time.time * 2.5f + shakeMgt) * 5, Time.deltaTime * 2.5f));

        if(MotorScript.blocked)
        bColor=Color.blue;
        else
        bColor=Color.black;

        }


		}

		else {

        if(ySin!=0)

        ySin=0;

        bColor=Color.black;

		t.localPosition=new Vector3(Mathf.Lerp(t.localPosition.x,0,Time.deltaTime*2.5f),0,0);



		// Top-down view: the rig eases toward y 60, sits at z 10 looking straight down, and trails
		// the motor's x.
		root.position= new Vector3(Mathf.Lerp(root.position.x,motor.position.x,Time.deltaTime),
        Mathf.Lerp(root.position.y,newPos.y,Time.deltaTime*5),
        10);

        root.eulerAngles=new Vector3(90,0,0);

		}




    // Chase FOV is 100, plus 2.5 per level index, plus 5 for each full 15 seconds of
    // TimerScript.lvlTimer, plus 20 while blocked. For example, index 2 at 47 s gives 5+100+15 =
    // 120.
    if(on)  
    cam.fieldOfView=Mathf.Lerp(cam.fieldOfView,index*2.5f+100+Mathf.FloorToInt(TimerScript.lvlTimer/15)*5+((!MotorScript.blocked)?0:20),Time.deltaTime*7.5f);
    else
    cam.fieldOfView=Mathf.Lerp(cam.fieldOfView,45,Time.deltaTime*15);



		// Keeps the camera from dropping below ground level.
		if(t.position.y<0) {

			t.position= new Vector3(t.position.x,0,t.position.z);

		}

		t.localPosition= new Vector3(t.localPosition.x,Mathf.Lerp(t.localPosition.y,0,Time.deltaTime*2.5f),t.localPosition.z);





  // Runs after the rig has moved, so the backdrop roll matches this frame's camera roll.
  GradientUpdate();



    	 }



         /// <summary>
         /// Resizes, rolls and recolours the backdrop to follow the main camera; Update calls it
         /// once per frame.
         /// </summary>
         public void GradientUpdate() {

    // A smaller orthographic size magnifies the backdrop. On the skyline the size is 0.5 minus 0.6
    // of the roll fraction, so zAngle 90 gives 0.5-0.3 = 0.2.
    if(skyline)
    gradientCam.orthographicSize=Mathf.Lerp(gradientCam.orthographicSize,0.5f-Mathf.Clamp01(Mathf.Abs(zAngle/180)*0.6f),Time.deltaTime*5);
    else
    gradientCam.orthographicSize=Mathf.Lerp(gradientCam.orthographicSize,0.2f,Time.deltaTime*2.5f);

		if(on)

        gradientCam.rect= new Rect(gradientCam.rect.x,gradientCam.rect.y,gradientCam.rect.width,Mathf.Lerp(gradientCam.rect.height,0.8f,
        Time.unscaledDeltaTime*7.5f));

        else

        gradientCam.rect= new Rect(gradientCam.rect.x,gradientCam.rect.y,gradientCam.rect.width,Mathf.Lerp(gradientCam.rect.height,1,
        Time.unscaledDeltaTime*7.5f));

        // Centres the viewport vertically: a height of 0.8 gives a y offset of 0.1.
        float div =(1-gradientCam.rect.height)/2;

         gradientCam.rect=new Rect(gradientCam.rect.x,div,gradientCam.rect.width,gradientCam.rect.height);

         

        // Copies the main camera's roll so the backdrop horizon tilts with it.
        gc_t.eulerAngles=new Vector3(gc_t.eulerAngles.x,gc_t.eulerAngles.y,t.eulerAngles.z);

        gc_t.position=new Vector3(gc_t.position.x,((!on)?-0.1f:0),gc_t.position.z);





        // Normal blending runs only before Ending and while not blocked; otherwise the else branch
        // fades the colours to black quickly.
        if(!end && !MotorScript.blocked) {

        tc=Color.Lerp(tc,((!on)?sc:tColor),Time.deltaTime*2.5f);
        cc=Color.Lerp(cc,((!on)?sc:cColor),Time.deltaTime*2.5f);

        bc=Color.Lerp(bc,bColor,Time.deltaTime);



      // Level-specific reactions to shake, where some channels fall and others rise as shakeMgt
      // grows. Level 0 at rest (0.2), for example, gets top red 0.8 and green 0.3.
      if(index==0) {

        tColor.r =1-Mathf.Clamp01(shakeMgt);

        tColor.g =0.5f-Mathf.Clamp01(shakeMgt);
        cColor.b =Mathf.Clamp01(shakeMgt/2);

        }

        else

      if(index==1) {

       tColor.b =1-Mathf.Clamp01(shakeMgt);

        cColor.b =Mathf.Clamp01(shakeMgt/2);

        

      }

        else

       if(index==2) {

        tColor.g =1-Mathf.Clamp01(shakeMgt);

        tColor.r =0.25f-Mathf.Clamp01(shakeMgt);

        cColor.b =Mathf.Clamp01(shakeMgt/2);

      }

     else

      if(index==3) {

        tColor.r =1-Mathf.Clamp01(shakeMgt);

        cColor.b =Mathf.Clamp01(shakeMgt/2);

      }

     else

      if(index==4) 

        cColor.r =0.1f+Mathf.Clamp(shakeMgt/2,0,0.9f);

         else

      if(index==5) 

        cColor.r =0.1f+Mathf.Clamp(shakeMgt/2,0,0.9f);

        else

      if(index==6) 

        cColor.b =0.1f+Mathf.Clamp(shakeMgt/1.5f,0,0.9f);

        }

          else {

         tc=Color.Lerp(tc,Color.black,Time.deltaTime*15);

         cc=Color.Lerp(cc,Color.black,Time.deltaTime*15);

         bc=Color.Lerp(bc,((!MotorScript.blocked)?Color.black:Color.blue),Time.deltaTime*15);

          }

        // One colour per vertex in mesh order, two per row: sc at both edges, tc at y 0.6, cc at
        // the horizon y 0, and bc at y -0.6.
        mesh.colors=new Color[]{sc,sc,tc,tc,cc,cc,bc,bc,

           		 sc,sc};

    }



    /// <summary>
    /// Builds a camera one depth below the main camera that sees only the gradient layer, plus a
    /// ten-vertex strip on that layer. The main camera clears depth only, so the backdrop shows
    /// behind the scene.
    /// </summary>
    public  void GradientStart() {

      gradientLayer= Mathf.Clamp(gradientLayer, 0, 31);

      cam.clearFlags=CameraClearFlags.Depth;

      cam.cullingMask &= ~(1<<(gradientLayer & 0x1F));



    // Create the offscreen camera

      gradientCam = new GameObject("GradientCam", typeof(Camera)).GetComponent<Camera>();

      gradientCam.depth = cam.depth-1;

      // The mesh sits at z 1, inside this 2-unit clip range.
      gradientCam.farClipPlane = 2;

      gradientCam.orthographic = true;
      // Starts almost fully zoomed in; GradientUpdate eases it out to its working size, which
      // gives an opening zoom.
      gradientCam.orthographicSize=0.01f;

      gradientCam.cullingMask = 1<<(gradientLayer &0x1F);

      gradientCam.backgroundColor=Color.black;

    

      mesh = new Mesh();

  mesh.vertices = new Vector3[] {   new Vector3(-4, 4, 1),   	 new Vector3(4, 4, 1),

                                   	 new Vector3(-4, 0.6f, 1),	 new Vector3(4, 0.6f, 1),

                             	 					 new Vector3(-4, 0, 1),		 new Vector3(4, 0, 1),

                                   	 new Vector3(-4, -0.6f, 1),	 	 new Vector3(4, -0.6f, 1),

            	                     new Vector3(-4, -4, 1), 	 new Vector3(4, -4, 1)
            	   };



  // Four horizontal bands of two triangles each, spanning the five rows of vertices.
  mesh.triangles = new int[] {

		0, 1, 2, 1,3,2, 2,3,4, 3,5,4,

		4,5,6,5,7,6,6,7,8,7,9,8
            	  };

    mat=gradient_material;

    gradientPlane = new GameObject("Gradient", typeof(MeshFilter), typeof(MeshRenderer)); 

  gradientPlane.GetComponent<MeshFilter>().mesh = mesh;

  gradientPlane.GetComponent<Renderer>().material=mat;
  gradientPlane.layer=gradientLayer;



  tc=Color.black;

  cc=Color.black;

  bc=Color.black;

  // Placeholder colours; GradientUpdate replaces the whole array every frame.
  mesh.colors = new Color[] {  sc,sc, sc,  sc, sc, sc, sc,sc,

            	   		 sc,sc };


    gc_t=gradientCam.transform;

    Intro();

}

    /// <summary>
    /// Resets all backdrop colours to black, and GradientUpdate then blends them toward their
    /// targets.
    /// </summary>
    public void Intro() {

               

        sc=Color.black;

        tc=Color.black;

        cc=Color.black;

        bc=Color.black;

}

    /// <summary>
    /// Coroutine that switches to the top-down view, sets end so the backdrop fades to black, and
    /// adds shake. After one scaled second it loads the Bridge scene.
    /// </summary>
    public IEnumerator Ending() {

         on=false;

         end=true;

         shakeMgt=1.5f;

         yield return new WaitForSeconds(1);

         Application.LoadLevel("Bridge");

 }

  public void Main() {}

 	}
