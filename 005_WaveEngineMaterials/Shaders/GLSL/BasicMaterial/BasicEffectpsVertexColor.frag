precision mediump float;

uniform vec4 Parameters[5];
#define Alpha Parameters[1].w

varying vec4 vColor;

void main()
{
    vec4 color = vec4(vColor.rgb, vColor.a * Alpha);
    gl_FragColor = color;
}
